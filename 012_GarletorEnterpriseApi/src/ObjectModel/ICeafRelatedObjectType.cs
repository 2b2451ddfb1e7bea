namespace Garletor.Enterprise.Api.ObjectModel
{
    /// <summary>
    /// Objects related to the source object type that a query returns.
    /// </summary>
    public interface ICeafRelatedObjectType : ICeafObjectTypeBase
    {
        ObjectAssociationType LinkSelectionType { get; set; }
        int? DefaultLinkTypeId { get; set; }
        bool IncludeLinkData { get; set; }
    }

    /// <summary>
    /// Child objects of the source object type that a query returns.
    /// </summary>
    public interface ICeafChildObjectType : ICeafObjectTypeBase
    {
    }
}
