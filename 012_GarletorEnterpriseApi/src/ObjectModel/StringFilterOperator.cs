/*
 * Equals and NotEquals alias Equal (0) and NotEqual (3), so each pair of names parses to one
 * value.
 */
namespace Garletor.Enterprise.Api.ObjectModel
{
    public enum StringFilterOperator
    {
        Equal,
        Like,
        Contains,
        NotEqual, 
        NotLike,
        NotContains,
        Equals = Equal,
        NotEquals = NotEqual
    }
}
