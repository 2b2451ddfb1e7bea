/*
 * Lists audit actions for filters and limits. All is 0, which makes it default(AuditFilterAction)
 * and keeps it distinct from a null nullable value.
 */
namespace Garletor.Enterprise.Api.ObjectModel
{
    public enum AuditFilterAction
    {
        All = 0,
        Created = 1,
        Modified = 2,
        Deleted = 3,        
    }
}
