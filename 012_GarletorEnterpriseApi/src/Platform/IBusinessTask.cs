/*
 * An executable task that also carries a settable ticket string.
 */
namespace Garletor.Enterprise.Api.Platform
{
    public interface IBusinessTask : IExecutableTask
    {
        string EncryptedTicket { get; set; }
    }
}
