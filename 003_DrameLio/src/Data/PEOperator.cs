/*
 * Comparison operators for filter conditions, numbered from 1, so zero names no member.
 */
namespace DrameLio.Data
{
    public enum PEOperator
    {
        Equal=1,
        Smaller,
        SmallerEqual,
        Greater,
        GreaterEqual,
        NotEqual,
        Contains,
        Matches,
    }
}
