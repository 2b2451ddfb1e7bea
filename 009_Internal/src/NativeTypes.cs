using System;
using System.Runtime.InteropServices;
using Pass.AddIn.Core;
using Pass.AddIn.Framework;

// The native types of the bridge. Handles and pointers that only pass through are opaque; the
// structs that the bridge reads or writes carry the layout it uses.

internal struct HWND__ { public int unused; }
internal struct HDC__ { public int unused; }
internal struct HKEY__ { public int unused; }

internal struct tagRECT
{
    public int left;
    public int top;
    public int right;
    public int bottom;
}

internal struct tagPOINT
{
    public int x;
    public int y;
}

internal struct tagSIZE
{
    public int cx;
    public int cy;
}

/// <summary>
/// Room for a VARIANT on either platform (16 bytes on 32-bit, 24 on 64-bit).
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 24)]
internal struct tagVARIANT
{
    public ushort vt;
}

internal struct _FILETIME
{
    public uint dwLowDateTime;
    public uint dwHighDateTime;
}

/// <summary>
/// One slot holding a string pointer or a 16-bit id.
/// </summary>
internal struct CUnmanagedString
{
    public IntPtr value;
}

/// <summary>
/// The GCHandle slots of the native component objects; each lies 4 bytes into its object.
/// </summary>
internal struct CustomControlsRoot { public int handle; }
internal struct CustomEditorRoot { public int handle; }
internal struct ExportWriterRoot { public int handle; }
internal struct ExtProjectRoot { public int handle; }
internal struct GlossaryTranslatorRoot { public IntPtr handle; }
internal struct SegmenterRoot { public int handle; }
internal struct SpellCheckRoot { public int handle; }
internal struct StandardResourceInfoRoot { public int handle; }

/// <summary>
/// The native component objects the host calls: a table slot at offset 0 and the handle slot of
/// the managed implementation at offset 4.
/// </summary>
[StructLayout(LayoutKind.Explicit)]
internal struct CInternalCustomControls { [FieldOffset(0)] public int vfptr; [FieldOffset(4)] public CustomControlsRoot root; }
[StructLayout(LayoutKind.Explicit)]
internal struct CInternalCustomEditor { [FieldOffset(0)] public int vfptr; [FieldOffset(4)] public CustomEditorRoot root; }
[StructLayout(LayoutKind.Explicit)]
internal struct CInternalExportWriter { [FieldOffset(0)] public int vfptr; [FieldOffset(4)] public ExportWriterRoot root; }
[StructLayout(LayoutKind.Explicit)]
internal struct CInternalExtProject { [FieldOffset(0)] public int vfptr; [FieldOffset(4)] public ExtProjectRoot root; }
[StructLayout(LayoutKind.Explicit)]
internal struct CInternalGlossaryTranslator { [FieldOffset(0)] public int vfptr; [FieldOffset(4)] public GlossaryTranslatorRoot root; }
[StructLayout(LayoutKind.Explicit)]
internal struct CInternalSegmenter { [FieldOffset(0)] public int vfptr; [FieldOffset(4)] public SegmenterRoot root; }
[StructLayout(LayoutKind.Explicit)]
internal struct CInternalSpellCheck { [FieldOffset(0)] public int vfptr; [FieldOffset(4)] public SpellCheckRoot root; }
[StructLayout(LayoutKind.Explicit)]
internal struct CInternalStandardResourceInfo { [FieldOffset(0)] public int vfptr; [FieldOffset(4)] public StandardResourceInfoRoot root; }

/// <summary>
/// What PAIFN_EnumAddIns writes: the add-in's index and the path of its assembly.
/// </summary>
internal unsafe struct PAISTRUCT_ADDININFO
{
    public int index;
    public fixed char path[300];
}

/// <summary>
/// The thirteen 32-bit version fields that PAIFN_LoadAddIn fills.
/// </summary>
internal unsafe struct PAISTRUCT_INTERFACE_VERSION
{
    public fixed int version[13];
}

/// <summary>
/// One export target: a 260-character path and its language id (522 bytes, packed).
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
internal unsafe struct PAISTRUCT_EXPORTTARGET_FILE
{
    public fixed char path[260];
    public ushort langid;
}

internal struct PAISTRUCT_CCINFO { public int unused; }
internal struct PAISTRUCT_CEINFO { public int unused; }
internal struct PAISTRUCT_CUSTOMPARSERDATA { public int unused; }
internal struct PAISTRUCT_EXPIMPDATA { public int unused; }
internal struct PAISTRUCT_EXPORTTARGET_DATA { public int unused; }
internal struct PAISTRUCT_EXTPROJECT { public int unused; }
internal struct PAISTRUCT_GLOSSARY { public int unused; }
internal struct PAISTRUCT_INIT { public int unused; }
internal struct PAISTRUCT_OPTIMIZELAYOUT { public int unused; }
internal struct PAISTRUCT_SPELLCHECKDATA { public int unused; }
internal struct PAISTRUCT_TAGGING { public int unused; }
internal struct PAISTRUCT_TOOLINFO { public int unused; }
internal struct PAISTRUCT_TRANSCONNECTION { public int unused; }
internal struct PAISTRUCT_TRANSLATEDATA { public int unused; }

internal partial class Module1
{
    /// <summary>
    /// The add-in that PAIFN calls are routed to; -1 until the host switches to one.
    /// </summary>
    internal static int AddInIndex = -1;

    /// <summary>
    /// The host's application tools, handed in by PAIFN_Initialize; enumeration logs through them.
    /// </summary>
    internal unsafe static IPAIApplicationTools* _collectorAppTools = null;

    /// <summary>
    /// Hands the host's application tools to the bridge. With an add-in selected, it also hands
    /// that add-in the tools and the host's add-in object, and lets the add-in fill init.
    /// </summary>
    internal unsafe static int PAIFN_Initialize(PAISTRUCT_INIT* init, IPAIApplicationTools* apptools, IPAIAddIn* addin)
    {
        AddIn addIn = null;
        CPAIInit cPAIInit = null;
        CPAIAddIn cPAIAddIn = null;
        CPAIApplicationTools cPAIApplicationTools = null;
        _collectorAppTools = apptools;
        if (AddInIndex == -1)
        {
            return 0;
        }
        cPAIApplicationTools = new CPAIApplicationTools();
        cPAIApplicationTools.Attach(new IntPtr(apptools));
        cPAIAddIn = new CPAIAddIn();
        cPAIAddIn.Attach(new IntPtr(addin));
        AddInManager.InitializeAddIn(AddInIndex, cPAIApplicationTools, cPAIAddIn);
        addIn = AddInManager.RequestAddInComponent<AddIn>(AddInIndex);
        if (addIn == null)
        {
            return 1;
        }
        try
        {
            cPAIInit = new CPAIInit();
            cPAIInit.Attach(new IntPtr(init));
            return addIn.Initialize(cPAIInit, cPAIApplicationTools, cPAIAddIn);
        }
        catch (Exception ex)
        {
            return HandleException(ex, "Initialize", addIn);
        }
    }

    /// <summary>
    /// Creates the native glossary-translator object of the current add-in's glossary-translation
    /// component. The host calls the GlossaryTranslator_ functions on it.
    /// </summary>
    internal unsafe static int PAIFN_CreateGlossaryTranslator(CInternalGlossaryTranslator** translator)
    {
        GlossaryTranslation glossaryTranslation = null;
        CInternalGlossaryTranslator* ptr = null;
        glossaryTranslation = AddInManager.RequestAddInComponent<GlossaryTranslation>(AddInIndex);
        if (glossaryTranslation == null)
        {
            return 1;
        }
        ptr = (CInternalGlossaryTranslator*)@new((uint)sizeof(CInternalGlossaryTranslator));
        ptr->vfptr = 0;
        InitGlossaryTranslatorRoot((GlossaryTranslatorRoot*)((byte*)ptr + 4));
        SetGlossaryTranslator((GlossaryTranslatorRoot*)((byte*)ptr + 4), glossaryTranslation);
        *translator = ptr;
        return 0;
    }

    internal unsafe static void CustomControls_Destructor(CInternalCustomControls* _this)
    {
        FreeCustomControlsRoot((CustomControlsRoot*)((byte*)_this + 4));
    }

    internal unsafe static void CustomEditor_Destructor(CInternalCustomEditor* _this)
    {
        FreeCustomEditorRoot((CustomEditorRoot*)((byte*)_this + 4));
    }

    internal unsafe static void ExportWriter_Destructor(CInternalExportWriter* _this)
    {
        FreeExportWriterRoot((ExportWriterRoot*)((byte*)_this + 4));
    }

    internal unsafe static void Segmenter_Destructor(CInternalSegmenter* _this)
    {
        FreeSegmenterRoot((SegmenterRoot*)((byte*)_this + 4));
    }

    internal unsafe static void SpellCheck_Destructor(CInternalSpellCheck* _this)
    {
        FreeSpellCheckRoot((SpellCheckRoot*)((byte*)_this + 4));
    }

    internal unsafe static void StandardResourceInfo_Destructor(CInternalStandardResourceInfo* _this)
    {
        FreeStandardResourceInfoRoot((StandardResourceInfoRoot*)((byte*)_this + 4));
    }

    /// <summary>
    /// Copies source into a buffer of maxelements characters, cut to fit and always terminated.
    /// A null source gives an empty string.
    /// </summary>
    internal unsafe static void CopyTerminatedString(char* dest, string source, int maxelements)
    {
        int num = 0;
        if (dest == null || maxelements <= 0)
        {
            return;
        }
        if (source != null)
        {
            for (num = 0; num < source.Length && num < maxelements - 1; num++)
            {
                dest[num] = source[num];
            }
        }
        dest[num] = '\0';
    }
}
