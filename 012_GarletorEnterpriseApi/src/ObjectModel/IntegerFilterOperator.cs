/*
 * Integer filter operators numbered from Equal = 0 to NotBetween = 5, so Equal is the default.
 */
namespace Garletor.Enterprise.Api.ObjectModel
{
    public enum IntegerFilterOperator
    {
        Equal,
        GreaterThan,
        LessThan,
        NotEqual, 
        Between,
        NotBetween
    }
}
