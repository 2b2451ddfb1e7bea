/*
 * Declares the single parameterless Execute entry point that task activators return and business
 * tasks extend.
 */
namespace Garletor.Enterprise.Api.Platform
{
    public interface IExecutableTask
    {
        void Execute();
    }
}
