/*
 * Wraps any entity with an optional int text id; T has no constraint.
 */
namespace Garletor.Enterprise.Api.ObjectModel
{
    public interface ILocalizedItem<T>
    {
        T Entity { get; set; }
        int? LocalTextId { get; set; }
    }
}
