/*
 * Value type of a TM field; Unknown is the zero default.
 */
namespace DrameLio.Data
{
    public enum PEFieldValueType
    {
        Unknown,
        SingleString,
        MultipleString,
        DateTime,
        SinglePicklist,
        MultiplePicklist,
        Integer
    }
}
