// Stand-in for the host side of the host library: what the host's objects behind the CPAI*
// pointers do. The host program (stubs/PassHost) implements these.
namespace Pass.AddIn.Core
{
    /// <summary>The host's application tools.</summary>
    public interface IApplicationToolsHost
    {
        void WriteLog(string text, ATLogType type);
    }
}
