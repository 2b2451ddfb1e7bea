/*
 * Kind of TM field: user-defined, system or pseudo.
 */
namespace DrameLio.Data
{
    public enum PEFieldType
    {
        User,
        System,
        Pseudo
    }
}
