namespace Garletor.Enterprise.Api.ObjectModel
{
    /// <summary>
    /// Which related objects a related object type selects: those linked to the source object,
    /// those not linked, or (NotSet) the server's default.
    /// </summary>
    public enum ObjectAssociationType
    {
        NotSet,
        Associated,
        Unassociated
    }
}
