/*
 * Sort direction for query limits; the lowercase names are exactly what Enum.ToString returns.
 */
namespace Garletor.Enterprise.Api.ObjectModel
{
    public enum Direction
    {
        asc,
        desc
    }
}
