/*
 * A read-only audit entry holding action text, creation time, message, user Guid and an IsNew
 * flag. Action is a string, not an AuditFilterAction.
 */
using System;

namespace Garletor.Enterprise.Api.ObjectModel
{
    public interface ICeafAudit
    {
        string Action { get; }
        DateTime Created { get; }
        string Message { get; }
        Guid UserId { get; }
		bool IsNew { get; }
    }
}
