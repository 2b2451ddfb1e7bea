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

namespace Pass.AddIn.Core
{
    using System;

    /// <summary>The host's side of a custom file being parsed.</summary>
    public partial interface ICustomFileHost
    {
        object GetProperty(enmCFProperties property, PropSelectionType selection);
        IntPtr HandleResource(string type, string id, int flags, int lang);
        IntPtr GetFileOptions(PropSelectionType selection);
        void Log(ATLogType type, string text);
    }

    /// <summary>
    /// The host's side of a resource; its properties are the fields of the same object (an
    /// IDictionary), as are a token's.
    /// </summary>
    public interface IResourceHost
    {
        IntPtr GetToken(int index, bool existing);
        void HandleToken();
    }
}
