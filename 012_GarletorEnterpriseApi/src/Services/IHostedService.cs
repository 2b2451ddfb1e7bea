/*
 * Start and stop hooks for a hosted service; the start hook takes an untyped argument array.
 */
namespace Garletor.Enterprise.Api.Services
{
    public interface IHostedService
    {
        void StartService(object[] args);

        void StopService();
    }
}
