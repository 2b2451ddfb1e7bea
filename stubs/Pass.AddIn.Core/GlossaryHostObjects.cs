// Stand-in for the host side of the host library's project, glossary and translation objects:
// what the host's objects behind those pointers do. The host program (stubs/PassHost) implements
// these.
using System;

namespace Pass.AddIn.Core
{
    /// <summary>The host's object for one add-in.</summary>
    public interface IAddInHost
    {
        string GetDataFolder();
    }

    /// <summary>An open project: its properties and its glossaries (field dictionaries).</summary>
    public interface IProjectHost
    {
        object GetProperty(ProjectProperties property);
        IntPtr GetGlossary(int index);
    }

    /// <summary>One translation request and the results the add-in hands back at once.</summary>
    public interface ITranslationsHost
    {
        TranslationType Type { get; }
        int SourceLanguage { get; }
        int TargetLanguage { get; }
        int Cookie { get; }
        string TargetString { get; }
        uint AddTranslation(string srcstr, string trnstr, int match, string origin);
        uint AddTerminology(string srcstr, int from, int len, string trnstr, string origin);
    }

    /// <summary>The application tools' side for results that come later, under a cookie.</summary>
    public interface ITranslationResultsHost
    {
        void SendTranslation(IntPtr addin, int cookie, string trnstr, string srcstr, int match, string origin);
        void SendConcordance(IntPtr addin, int cookie, string srcstr, int from, int len, string trnstr, int match, string origin);
        void SendTerminology(IntPtr addin, int cookie, string srcstr, int from, int len, string trnstr, string origin);
    }
}
