// Stand-in for the host library's native interface types (IPAI*, seen by the bridge only as
// pointers) and the managed IPAINet* interfaces that the bridge's native objects forward to.
using System;
using System.Drawing;

namespace Pass.AddIn.Core
{
    public struct IPAIAddIn { }
    public struct IPAIApplicationTools { }
    public struct IPAICustomFile { }
    public struct IPAIExportOptions { }
    public struct IPAIFileOptions { }
    public struct IPAIImport { }
    public struct IPAIProject { }
    public struct IPAIResource { }
    public struct IPAISpellCheckResult { }
    public struct IPAIStringList { }
    public struct IPAIToken { }
    public struct IPAITokenCheck { }
    public struct IPAITokenSegments { }
    public struct IPAITokenSelection { }
    public struct IPAITranslations { }

    public interface IPAINetParser
    {
        int GetCustomParserData(ref CPAICustomParserData parserData);
        int EditCustomFileOptions(CPAIFileOptions[] fileOptions, int select);
        int EditCustomRscOptions(CPAIResource[] resources);
        int GetTargetPathRule(int index, ref string name, ref string desc, ref string path);
        int QueryTargetPath(string par, string projectpath, string srcpath, int langid, ref string result);
    }

    public interface IPAINetGlossaryTranslator
    {
        int Initialize();
        int Destroy();
        int GetIndexState(DateTime timestamp, CPAIGlossary glossary, CPAIProject project);
        int CreateGlossaryIndex(CPAIGlossary glossary, CPAIProject project);
        int CreateProjectIndex(string csvpath, CPAIProject project);
        int CloseGlossary(CPAIGlossary glossary, CPAIProject project);
        int TranslateFromGlossary(CPAIGlossary glossary, CPAIProject project, string str, int minmatch, CPAITranslations trans);
        int TranslateFromProject(CPAIProject project, string str, int minmatch, CPAITranslations trans);
        int OnAddGlossary(CPAIGlossary glossary, CPAIProject project);
        int OnRemoveGlossary(CPAIGlossary glossary, CPAIProject project);
        int OnManageGlossaries();
        int StoreTranslation(CPAIGlossary glossary, CPAIProject project, string srcstr, string trnstr, ushort lang1, ushort lang2, int cat);
    }

    public interface IPAINetCustomControls
    {
        int Destroy();
        int MapDialogRect(ref Rectangle rect, bool toPixels);
        int GetCtrlRect(int inx, ref Rectangle rect, enmCtrlRectQueryType type);
        int GetEditFlags(int inx, ref enmCtrlEditFlags flags);
        int UpdateCtrl(int inx, int flags);
        int GetInfoData(ref CPAICCInfo info);
        int OnSelChange(CPAITokenSelection toksel, ref bool redraw);
        int UpdateVisibility();
        int OnWindowMessage(int msg, IntPtr lPar, IntPtr wPar, ref bool cancel);
        int IsRightToLeft(int inx, ref bool rightToLeft);
        int OnTextInput(CPAITokenSelection toksel, string text);
        int OnFilterToken(int inx, ref bool display);
    }

    public unsafe interface IPAINetCustomEditor
    {
        int Destroy();
        int GetInfoData(ref CPAICEInfo info);
        Size GetSize();
        int Paint(void* dc);
        int OnWindowMessage(int msg, IntPtr lPar, IntPtr wPar, ref bool cancel);
        int OnSelChange(CPAITokenSelection toksel, ref bool redraw);
        int OnSize(Size size);
        int UpdateCtrl(int inx, int flags);
        int OnTextInput(CPAITokenSelection toksel, string text);
        int OnFilterToken(int inx, ref bool display);
    }

    public interface IPAINetExportWriter
    {
        int Open(string filename);
        int Write(string filename, CPAIStringList stringlist, CPAIExportOptions options);
        int Close(string filename);
        int Destroy();
    }

    public interface IPAINetExtProject
    {
        int Connect(CPAIProject project);
        int GetInfo(CPAIExtProject info);
        int OpenFiles(string fileid, bool checkout, string targetfolder, int cookie);
        int Close();
        int StoreFiles(string fileid, bool checkin, string folder, int cookie);
        int CheckInFile(string fileid);
    }

    public interface IPAINetSegmenter
    {
        int MakeSegments(CPAIToken token, enmParsingTypes action, CPAITokenSegments segments);
        int Destroy();
    }

    public interface IPAINetSpellCheck
    {
        int SetLanguage(int langid, uint codepage);
        int SetCustomDictionaries(string[] paths);
        int CheckSpelling(string word, uint flags, CPAISpellCheckResult result);
        int CheckWithDialog(string text, CPAISpellCheckResult result);
        int Destroy();
    }

    public interface IPAINetStandardResourceInfo
    {
        int GetType();
        int GetData(ref string filepath, ref bool temporaryFile);
        int GetTokenTextPosition(CPAIToken token, ref int row, ref int startCol, ref int endCol);
        int Destroy();
    }
}
