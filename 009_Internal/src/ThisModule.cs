/*
 * Connects a native host's interface objects and exported PAIFN_ entry points to managed add-in
 * components. Each native CInternal* object has, 4 bytes in, a root slot that holds a GCHandle.
 * Init* allocates the handle, Set* points it at the managed implementation, the Name_Method thunks
 * fetch it through Get* and forward the call, and Free* releases it. Before forwarding, raw
 * pointers are wrapped in CPAI* objects through Attach, and strings, flags, rects and sizes are
 * converted. PAIFN_* functions act on the add-in chosen by the static AddInIndex and report errors
 * through HandleException. Helpers at the end marshal strings, BSTRs, variants, byte buffers and
 * the CUnmanagedString id-or-pointer value.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security;
using Microsoft.Win32;
using Pass.AddIn.Core;
using Pass.AddIn.Framework;
using Pass.Internal;

/// <summary>PAI-NET interface impl</summary>
internal partial class Module1
{
    /// <summary>
    /// Frees native memory with the msvcrt routine imported under this entry point. The deleting
    /// destructors below call it after the destructor has run, to release the interface object
    /// itself.
    /// </summary>
    [DllImport("msvcrt.dll", EntryPoint = "??3@YAXPAX@Z", SetLastError = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
    public unsafe static extern void delete(void* p0);

    /// <summary>
    /// These user32 imports take window handles as HWND__* and return the Win32 BOOL as an int,
    /// where 0 means the call failed. SetLastError=true keeps the Win32 error readable through
    /// Marshal.GetLastWin32Error right after the call.
    /// </summary>
    [DllImport("user32.dll", EntryPoint = "EnableWindow", SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
    public unsafe static extern int EnableWindow(HWND__* p0, int p1);

    /// <summary>
    /// The arguments follow the Win32 order: the window, the insert-after window, x, y, cx, cy,
    /// then the SWP flag bits.
    /// </summary>
    [DllImport("user32.dll", EntryPoint = "SetWindowPos", SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
    public unsafe static extern int SetWindowPos(HWND__* p0, HWND__* p1, int p2, int p3, int p4, int p5, uint p6);

    /// <summary>
    /// Converts the tagPOINT in place from screen coordinates to the window's client coordinates.
    /// ClientToScreen below does the reverse.
    /// </summary>
    [DllImport("user32.dll", EntryPoint = "ScreenToClient", SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
    public unsafe static extern int ScreenToClient(HWND__* p0, tagPOINT* p1);

    [DllImport("user32.dll", EntryPoint = "ClientToScreen", SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
    public unsafe static extern int ClientToScreen(HWND__* p0, tagPOINT* p1);

    [DllImport("user32.dll", EntryPoint = "SetWindowLongW", SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
    public unsafe static extern int SetWindowLongW(HWND__* p0, int p1, int p2);

    [DllImport("user32.dll", EntryPoint = "GetWindowLongW", SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
    public unsafe static extern int GetWindowLongW(HWND__* p0, int p1);

    /// <summary>
    /// Returns the previous parent handle, or null when the call fails.
    /// </summary>
    [DllImport("user32.dll", EntryPoint = "SetParent", SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
    public unsafe static extern HWND__* SetParent(HWND__* p0, HWND__* p1);

    /// <summary>
    /// Fills the rect in screen coordinates, measured across the whole window including its frame.
    /// </summary>
    [DllImport("user32.dll", EntryPoint = "GetWindowRect", SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
    public unsafe static extern int GetWindowRect(HWND__* p0, tagRECT* p1);

    /// <summary>
    /// The @ prefix lets the C# keyword new serve as the method name. It allocates p0 bytes from
    /// the same msvcrt runtime as delete, so a block taken from one must be released by the other.
    /// </summary>
    [DllImport("msvcrt.dll", EntryPoint = "??2@YAPAXI@Z", SetLastError = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
    public unsafe static extern void* @new(uint p0);

    /// <summary>
    /// wcscpy_s and wcsncpy_s take the destination capacity in characters, not bytes, and return 0
    /// on success.
    /// </summary>
    [DllImport("msvcrt.dll", EntryPoint = "wcscpy_s", SetLastError = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
    public unsafe static extern int wcscpy_s(char* p0, uint p1, char* p2);

    /// <summary>
    /// Releases a BSTR such as those AllocBstr returns. BSTRs must not go through
    /// FreeUnicodeString, which releases HGlobal memory instead.
    /// </summary>
    [DllImport("oleaut32.dll", EntryPoint = "SysFreeString", SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
    public unsafe static extern void SysFreeString(char* p0);

    [DllImport("msvcrt.dll", EntryPoint = "wcsncpy_s", SetLastError = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
    public unsafe static extern int wcsncpy_s(char* p0, uint p1, char* p2, uint p3);

    /// <summary>
    /// The managed implementation tears down first. Then the deleting destructor runs with flag 1,
    /// which also frees the native memory, so _this must not be touched once this returns. The
    /// native caller gets the result of the managed Destroy.
    /// </summary>
    internal unsafe static int CustomControls_Destroy(CInternalCustomControls* _this)
    {
        // Each CustomControls thunk finds its root 4 bytes into the native object and reads the
        // managed implementation from the handle stored there.
        int result = GetCustomControls((CustomControlsRoot*)((byte*)_this + 4)).Destroy();
        if (_this != null)
        {
            CustomControls_DeletingDestructor(_this, 1u);
        }
        return result;
    }

    /// <summary>
    /// Runs the destructor and frees the memory only when bit 0 of flags is set. Flags 0 destroys
    /// in place, flags 1 also deletes. The same pointer is returned either way.
    /// </summary>
    internal unsafe static void* CustomControls_DeletingDestructor(CInternalCustomControls* _this, uint flags)
    {
        CustomControls_Destructor(_this);
        if ((flags & 1u) != 0)
        {
            delete(_this);
        }
        return _this;
    }

    internal unsafe static int CustomControls_MapDialogRect(CInternalCustomControls* _this, tagRECT* rect, int bDLUToPixels)
    {
        // The native rect stores edges, the Rectangle stores origin and size. For example left 10,
        // top 20, right 110, bottom 70 becomes Rectangle(10, 20, 100, 50).
        Rectangle currentRect = new Rectangle(rect->left, rect->top, rect->right - rect->left, rect->bottom - rect->top);
        // Only exactly 1 selects conversion to pixels. Any other value, such as 2 or -1, gives
        // false.
        bool toPixels = bDLUToPixels == 1;
        int result = GetCustomControls((CustomControlsRoot*)((byte*)_this + 4)).MapDialogRect(ref currentRect, toPixels);
        // The edges are written back from the Rectangle's derived properties, so if the handler
        // changes only Width, only rect->right moves.
        rect->bottom = currentRect.Bottom;
        rect->left = currentRect.Left;
        rect->right = currentRect.Right;
        rect->top = currentRect.Top;
        return result;
    }

    /// <summary>
    /// Gets a control's rectangle from the handler. Depending on inx and flags, it then fits the
    /// editor form to it and shifts it by the client and resource-editor offsets before writing it
    /// back.
    /// </summary>
    internal unsafe static int CustomControls_GetCtrlRect(CInternalCustomControls* _this, int inx, tagRECT* rc, int type, uint flags)
    {
        Rectangle currentRect = new Rectangle(rc->left, rc->top, rc->right - rc->left, rc->bottom - rc->top);
        int result = GetCustomControls((CustomControlsRoot*)((byte*)_this + 4)).GetCtrlRect(inx, ref currentRect, (enmCtrlRectQueryType)type);
        Rectangle desktopBounds = GlobalGUIInfo.customEditor_Form.DesktopBounds;
        Rectangle clientRectangle = GlobalGUIInfo.customEditor_Form.ClientRectangle;
        // The client rectangle keeps its own size but is placed at the form's outer position plus
        // pt_client_pos. The four borders below are therefore the gaps between the outer frame and
        // the client area.
        clientRectangle.X = desktopBounds.X + GlobalGUIInfo.pt_client_pos.X;
        clientRectangle.Y = desktopBounds.Y + GlobalGUIInfo.pt_client_pos.Y;
        int topBorder = 0;
        int leftBorder = 0;
        int rightBorder = 0;
        int bottomBorder = 0;
        // Example: outer bounds at (100,100) with size 416x338, pt_client_pos (8,30) and client
        // size 400x300. The client sits at (108,130), so top 30, left 8, right 516-508=8, bottom
        // 438-430=8.
        topBorder = clientRectangle.Top - desktopBounds.Top;
        leftBorder = clientRectangle.Left - desktopBounds.Left;
        rightBorder = desktopBounds.Right - clientRectangle.Right;
        bottomBorder = desktopBounds.Bottom - clientRectangle.Bottom;
        // For inx 0 or below with flag bit 0 clear, the form's client area takes the returned size
        // and the rect grows to cover the whole window. The borders were measured before this
        // resize.
        if (inx <= 0 && (flags & 1u) == 0)
        {
            // With the borders above, a returned rect (0,0,400,300) resizes the client to 400x300
            // and becomes (-8,-30) with size 416x338.
            GlobalGUIInfo.customEditor_Form.ClientSize = new Size(currentRect.Width, currentRect.Height);
            currentRect.X -= leftBorder;
            currentRect.Y -= topBorder;
            currentRect.Width += leftBorder + rightBorder;
            currentRect.Height += topBorder + bottomBorder;
        }
        // Flag bit 1 shifts the rect by both the client offset and the resource-editor offset. For
        // example, pt_client_pos (8,30) and offset (5,5) move an origin of (10,10) to (23,45).
        if ((flags & 2u) != 0)
        {
            currentRect.Y += GlobalGUIInfo.pt_client_pos.Y;
            currentRect.X += GlobalGUIInfo.pt_client_pos.X;
            currentRect.Y += GlobalGUIInfo.pt_resedit_offset.Y;
            currentRect.X += GlobalGUIInfo.pt_resedit_offset.X;
        }
        rc->bottom = currentRect.Bottom;
        rc->left = currentRect.Left;
        rc->right = currentRect.Right;
        rc->top = currentRect.Top;
        return result;
    }

    /// <summary>
    /// Starts from ected_Default, so the caller receives the default capabilities if the handler
    /// leaves flags unchanged. The enum is stored into caps as its 32-bit value.
    /// </summary>
    internal unsafe static int CustomControls_GetEditFlags(CInternalCustomControls* _this, int inx, uint* caps)
    {
        uint result = 0u;
        enmCtrlEditFlags flags = enmCtrlEditFlags.ected_Default;
        result = (uint)GetCustomControls((CustomControlsRoot*)((byte*)_this + 4)).GetEditFlags(inx, ref flags);
        *(int*)caps = (int)flags;
        return (int)result;
    }

    internal unsafe static int CustomControls_UpdateCtrl(CInternalCustomControls* _this, int inx, uint flags)
    {
        return GetCustomControls((CustomControlsRoot*)((byte*)_this + 4)).UpdateCtrl(inx, (int)flags);
    }

    /// <summary>
    /// The wrapper is attached to the caller's struct, so the handler fills the native info block
    /// directly and nothing is copied back afterwards.
    /// </summary>
    internal unsafe static int CustomControls_GetInfoData(CInternalCustomControls* _this, PAISTRUCT_CCINFO* info)
    {
        CPAICCInfo cPAICCInfo = new CPAICCInfo();
        cPAICCInfo.Attach(new IntPtr(info));
        return GetCustomControls((CustomControlsRoot*)((byte*)_this + 4)).GetInfoData(ref cPAICCInfo);
    }

    /// <summary>
    /// bRedraw is in and out. Any nonzero native value seeds the flag as true, and the handler's
    /// final choice is written back as 1 or 0.
    /// </summary>
    internal unsafe static int CustomControls_OnSelChange(CInternalCustomControls* _this, IPAITokenSelection* toksel, int* bRedraw)
    {
        int redrawFlag = ((*bRedraw != 0) ? 1 : 0);
        uint result = 0u;
        bool redraw = (byte)redrawFlag != 0;
        CPAITokenSelection cPAITokenSelection = new CPAITokenSelection();
        cPAITokenSelection.Attach(new IntPtr(toksel));
        result = (uint)GetCustomControls((CustomControlsRoot*)((byte*)_this + 4)).OnSelChange(cPAITokenSelection, ref redraw);
        *bRedraw = (redraw ? 1 : 0);
        return (int)result;
    }

    internal unsafe static int CustomControls_UpdateVisibility(CInternalCustomControls* _this)
    {
        return GetCustomControls((CustomControlsRoot*)((byte*)_this + 4)).UpdateVisibility();
    }

    /// <summary>
    /// This thunk returns 0 whatever the handler does. The handler's decision reaches the caller
    /// only through bCancel, written as 1 or 0.
    /// </summary>
    internal unsafe static int CustomControls_OnWindowMessage(CInternalCustomControls* _this, uint ui, uint wp, int lp, int* bCancel)
    {
        int cancelFlag = 0;
        IntPtr wPar = default(IntPtr);
        IntPtr lPar = default(IntPtr);
        bool cancel = false;
        wPar = new IntPtr(wp);
        lPar = new IntPtr(lp);
        GetCustomControls((CustomControlsRoot*)((byte*)_this + 4)).OnWindowMessage((int)ui, lPar, wPar, ref cancel);
        cancelFlag = (cancel ? 1 : 0);
        *bCancel = cancelFlag;
        return 0;
    }

    /// <summary>
    /// rightToLeft starts false, so the caller reads 0 unless the handler sets it.
    /// </summary>
    internal unsafe static int CustomControls_IsRightToLeft(CInternalCustomControls* _this, int inx, int* bRTL)
    {
        int rtlFlag = 0;
        int result = 0;
        bool rightToLeft = false;
        result = GetCustomControls((CustomControlsRoot*)((byte*)_this + 4)).IsRightToLeft(inx, ref rightToLeft);
        rtlFlag = (rightToLeft ? 1 : 0);
        *bRTL = rtlFlag;
        return result;
    }

    /// <summary>
    /// text must be a null-terminated UTF-16 string. It is copied into a managed string before the
    /// call, so the handler never keeps the native buffer.
    /// </summary>
    internal unsafe static int CustomControls_OnTextInput(CInternalCustomControls* _this, IPAITokenSelection* toksel, char* text)
    {
        CPAITokenSelection cPAITokenSelection = new CPAITokenSelection();
        cPAITokenSelection.Attach(new IntPtr(toksel));
        return GetCustomControls((CustomControlsRoot*)((byte*)_this + 4)).OnTextInput(cPAITokenSelection, new string(text));
    }

    /// <summary>
    /// display starts false here, so a token stays hidden unless the handler sets it.
    /// CustomEditor_OnFilterToken starts from true instead.
    /// </summary>
    internal unsafe static int CustomControls_OnFilterToken(CInternalCustomControls* _this, int inx, int* bDisplay)
    {
        int displayFlag = 0;
        int result = 0;
        bool display = false;
        result = GetCustomControls((CustomControlsRoot*)((byte*)_this + 4)).OnFilterToken(inx, ref display);
        displayFlag = (display ? 1 : 0);
        *bDisplay = displayFlag;
        return result;
    }

    /// <summary>
    /// Allocates a normal GCHandle with no target and stores its value in the root's first 4 bytes.
    /// SetCustomControls must set the target before any thunk runs. On an empty handle,
    /// GetCustomControls yields null and the forwarded call throws NullReferenceException.
    /// </summary>
    [DebuggerStepThrough]
    internal unsafe static CustomControlsRoot* InitCustomControlsRoot(CustomControlsRoot* _this)
    {
        int handleValue = (int)(IntPtr)GCHandle.Alloc(null);
        *(int*)_this = handleValue;
        return _this;
    }

    /// <summary>
    /// Frees the handle so the managed implementation can be collected, then zeroes the slot.
    /// GetCustomControls must not be called on this root afterwards.
    /// </summary>
    [DebuggerStepThrough]
    internal unsafe static void FreeCustomControlsRoot(CustomControlsRoot* _this)
    {
        int handleValue = *(int*)_this;
        GCHandle handle = (GCHandle)new IntPtr(handleValue);
        handle.Free();
        *(int*)_this = 0;
    }

    /// <summary>
    /// Rebuilds the GCHandle from the stored value and casts its target to the handler interface.
    /// An unset target gives null.
    /// </summary>
    internal unsafe static IPAINetCustomControls GetCustomControls(CustomControlsRoot* _this)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(int*)_this);
        return (IPAINetCustomControls)handle.Target;
    }

    /// <summary>
    /// Same teardown order as CustomControls_Destroy: managed Destroy first, then the native object
    /// is deleted. The caller gets the managed result.
    /// </summary>
    internal unsafe static int CustomEditor_Destroy(CInternalCustomEditor* _this)
    {
        int result = GetCustomEditor((CustomEditorRoot*)((byte*)_this + 4)).Destroy();
        if (_this != null)
        {
            CustomEditor_DeletingDestructor(_this, 1u);
        }
        return result;
    }

    /// <summary>
    /// Deletes the memory only when bit 0 of flags is set, and returns the pointer either way.
    /// </summary>
    internal unsafe static void* CustomEditor_DeletingDestructor(CInternalCustomEditor* _this, uint flags)
    {
        CustomEditor_Destructor(_this);
        if ((flags & 1u) != 0)
        {
            delete(_this);
        }
        return _this;
    }

    /// <summary>
    /// The wrapper is attached to the caller's info struct, so the editor fills it in place.
    /// </summary>
    internal unsafe static int CustomEditor_GetInfoData(CInternalCustomEditor* _this, PAISTRUCT_CEINFO* ceinfo)
    {
        CPAICEInfo cPAICEInfo = new CPAICEInfo();
        cPAICEInfo.Attach(new IntPtr(ceinfo));
        return GetCustomEditor((CustomEditorRoot*)((byte*)_this + 4)).GetInfoData(ref cPAICEInfo);
    }

    /// <summary>
    /// Width goes to offset 0 and Height to offset 4, the cx/cy order of tagSIZE. The thunk always
    /// reports 0.
    /// </summary>
    internal unsafe static int CustomEditor_GetSize(CInternalCustomEditor* _this, tagSIZE* size)
    {
        Size sizeValue = GetCustomEditor((CustomEditorRoot*)((byte*)_this + 4)).GetSize();
        *(int*)size = sizeValue.Width;
        *(int*)((byte*)size + 4) = sizeValue.Height;
        return 0;
    }

    /// <summary>
    /// The device context pointer is passed through unchanged, so the editor draws straight onto
    /// the caller's DC.
    /// </summary>
    internal unsafe static int CustomEditor_Paint(CInternalCustomEditor* _this, HDC__* dc)
    {
        return GetCustomEditor((CustomEditorRoot*)((byte*)_this + 4)).Paint(dc);
    }

    /// <summary>
    /// As with the controls thunk, the handler's outcome reaches the caller only through bCancel,
    /// and the return value is always 0.
    /// </summary>
    internal unsafe static int CustomEditor_OnWindowMessage(CInternalCustomEditor* _this, uint msg, uint wpar, int lpar, int* bCancel)
    {
        int cancelFlag = 0;
        IntPtr wPar = default(IntPtr);
        IntPtr lPar = default(IntPtr);
        bool cancel = false;
        wPar = new IntPtr(wpar);
        lPar = new IntPtr(lpar);
        GetCustomEditor((CustomEditorRoot*)((byte*)_this + 4)).OnWindowMessage((int)msg, lPar, wPar, ref cancel);
        cancelFlag = (cancel ? 1 : 0);
        *bCancel = cancelFlag;
        return 0;
    }

    /// <summary>
    /// bRedraw is in and out: any nonzero input is true, and the handler's choice comes back as 1
    /// or 0.
    /// </summary>
    internal unsafe static int CustomEditor_OnSelChange(CInternalCustomEditor* _this, IPAITokenSelection* toksel, int* bRedraw)
    {
        int redrawFlag = ((*bRedraw != 0) ? 1 : 0);
        uint result = 0u;
        bool redraw = (byte)redrawFlag != 0;
        CPAITokenSelection cPAITokenSelection = new CPAITokenSelection();
        cPAITokenSelection.Attach(new IntPtr(toksel));
        result = (uint)GetCustomEditor((CustomEditorRoot*)((byte*)_this + 4)).OnSelChange(cPAITokenSelection, ref redraw);
        *bRedraw = (redraw ? 1 : 0);
        return (int)result;
    }

    /// <summary>
    /// Reads cx and cy from the same offsets that CustomEditor_GetSize writes. For example, {640,
    /// 480} becomes Size(640, 480).
    /// </summary>
    internal unsafe static int CustomEditor_OnSize(CInternalCustomEditor* _this, tagSIZE* size)
    {
        Size sizeValue = new Size(*(int*)size, *(int*)((byte*)size + 4));
        return GetCustomEditor((CustomEditorRoot*)((byte*)_this + 4)).OnSize(sizeValue);
    }

    internal unsafe static int CustomEditor_UpdateCtrl(CInternalCustomEditor* _this, int inx, uint flags)
    {
        return GetCustomEditor((CustomEditorRoot*)((byte*)_this + 4)).UpdateCtrl(inx, (int)flags);
    }

    internal unsafe static int CustomEditor_OnTextInput(CInternalCustomEditor* _this, IPAITokenSelection* toksel, char* text)
    {
        CPAITokenSelection cPAITokenSelection = new CPAITokenSelection();
        cPAITokenSelection.Attach(new IntPtr(toksel));
        return GetCustomEditor((CustomEditorRoot*)((byte*)_this + 4)).OnTextInput(cPAITokenSelection, new string(text));
    }

    /// <summary>
    /// display starts true, so the token is shown unless the editor clears it, the opposite default
    /// of the controls thunk.
    /// </summary>
    internal unsafe static int CustomEditor_OnFilterToken(CInternalCustomEditor* _this, int inx, int* bDisplay)
    {
        int displayFlag = 0;
        int result = 0;
        bool display = true;
        result = GetCustomEditor((CustomEditorRoot*)((byte*)_this + 4)).OnFilterToken(inx, ref display);
        displayFlag = (display ? 1 : 0);
        *bDisplay = displayFlag;
        return result;
    }

    /// <summary>
    /// Same handle-slot setup as the other roots: the slot is 4 bytes, and SetCustomEditor supplies
    /// the target before use.
    /// </summary>
    [DebuggerStepThrough]
    internal unsafe static CustomEditorRoot* InitCustomEditorRoot(CustomEditorRoot* _this)
    {
        int handleValue = (int)(IntPtr)GCHandle.Alloc(null);
        *(int*)_this = handleValue;
        return _this;
    }

    [DebuggerStepThrough]
    internal unsafe static void FreeCustomEditorRoot(CustomEditorRoot* _this)
    {
        int handleValue = *(int*)_this;
        GCHandle handle = (GCHandle)new IntPtr(handleValue);
        handle.Free();
        *(int*)_this = 0;
    }

    /// <summary>
    /// Returns the handle's target as the editor interface, or null if SetCustomEditor has not run.
    /// </summary>
    internal unsafe static IPAINetCustomEditor GetCustomEditor(CustomEditorRoot* _this)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(int*)_this);
        return (IPAINetCustomEditor)handle.Target;
    }

    /// <summary>
    /// Reports 0 whatever Open does. Only an exception, which is not caught here, can signal
    /// failure.
    /// </summary>
    internal unsafe static int ExportWriter_Open(CInternalExportWriter* _this, char* filename)
    {
        GetExportWriter((ExportWriterRoot*)((byte*)_this + 4)).Open(new string(filename));
        return 0;
    }

    /// <summary>
    /// The string list and export options are attached in place. The file name is copied into a
    /// managed string, and the thunk reports 0 regardless of the writer.
    /// </summary>
    internal unsafe static int ExportWriter_Write(CInternalExportWriter* _this, char* filename, IPAIStringList* stringlist, IPAIExportOptions* exportoptions)
    {
        CPAIExportOptions cPAIExportOptions = null;
        CPAIStringList cPAIStringList = null;
        cPAIExportOptions = null;
        cPAIStringList = new CPAIStringList();
        cPAIStringList.Attach(new IntPtr(stringlist));
        cPAIExportOptions = new CPAIExportOptions();
        cPAIExportOptions.Attach(new IntPtr(exportoptions));
        GetExportWriter((ExportWriterRoot*)((byte*)_this + 4)).Write(new string(filename), cPAIStringList, cPAIExportOptions);
        return 0;
    }

    internal unsafe static int ExportWriter_Close(CInternalExportWriter* _this, char* filename)
    {
        GetExportWriter((ExportWriterRoot*)((byte*)_this + 4)).Close(new string(filename));
        return 0;
    }

    /// <summary>
    /// The writer's Destroy result is discarded. The native object is deleted and 0 is returned.
    /// </summary>
    internal unsafe static int ExportWriter_Destroy(CInternalExportWriter* _this)
    {
        GetExportWriter((ExportWriterRoot*)((byte*)_this + 4)).Destroy();
        if (_this != null)
        {
            ExportWriter_DeletingDestructor(_this, 1u);
        }
        return 0;
    }

    internal unsafe static void* ExportWriter_DeletingDestructor(CInternalExportWriter* _this, uint flags)
    {
        ExportWriter_Destructor(_this);
        if ((flags & 1u) != 0)
        {
            delete(_this);
        }
        return _this;
    }

    /// <summary>
    /// Allocates the empty handle for an export writer root. SetExportWriter fills its target.
    /// </summary>
    [DebuggerStepThrough]
    internal unsafe static ExportWriterRoot* InitExportWriterRoot(ExportWriterRoot* _this)
    {
        int handleValue = (int)(IntPtr)GCHandle.Alloc(null);
        *(int*)_this = handleValue;
        return _this;
    }

    [DebuggerStepThrough]
    internal unsafe static void FreeExportWriterRoot(ExportWriterRoot* _this)
    {
        int handleValue = *(int*)_this;
        GCHandle handle = (GCHandle)new IntPtr(handleValue);
        handle.Free();
        *(int*)_this = 0;
    }

    internal unsafe static IPAINetExportWriter GetExportWriter(ExportWriterRoot* _this)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(int*)_this);
        return (IPAINetExportWriter)handle.Target;
    }

    /// <summary>
    /// The project is attached in place, and the interface's result is cast to int for the native
    /// caller.
    /// </summary>
    internal unsafe static int ExtProject_Connect(CInternalExtProject* _this, IPAIProject* project)
    {
        CPAIProject cPAIProject = new CPAIProject();
        cPAIProject.Attach(new IntPtr(project));
        return (int)GetExtProject((ExtProjectRoot*)((byte*)_this + 4)).Connect(cPAIProject);
    }

    internal unsafe static int ExtProject_GetInfo(CInternalExtProject* _this, PAISTRUCT_EXTPROJECT* data)
    {
        CPAIExtProject cPAIExtProject = new CPAIExtProject();
        cPAIExtProject.Attach(new IntPtr(data));
        return (int)GetExtProject((ExtProjectRoot*)((byte*)_this + 4)).GetInfo(cPAIExtProject);
    }

    /// <summary>
    /// Any nonzero checkout becomes true. Both strings are copied, and the cookie is passed through
    /// unchanged.
    /// </summary>
    internal unsafe static int ExtProject_OpenFiles(CInternalExtProject* _this, char* fileid, int checkout, char* targetfolder, int cookie)
    {
        return (int)GetExtProject((ExtProjectRoot*)((byte*)_this + 4)).OpenFiles(new string(fileid), (byte)((checkout != 0) ? 1 : 0) != 0, new string(targetfolder), cookie);
    }

    internal unsafe static int ExtProject_Close(CInternalExtProject* _this)
    {
        return (int)GetExtProject((ExtProjectRoot*)((byte*)_this + 4)).Close();
    }

    /// <summary>
    /// Same conversions as OpenFiles: nonzero checkin is true, strings are copied and the cookie is
    /// forwarded.
    /// </summary>
    internal unsafe static int ExtProject_StoreFiles(CInternalExtProject* _this, char* fileid, int checkin, char* folder, int cookie)
    {
        return (int)GetExtProject((ExtProjectRoot*)((byte*)_this + 4)).StoreFiles(new string(fileid), (byte)((checkin != 0) ? 1 : 0) != 0, new string(folder), cookie);
    }

    internal unsafe static int ExtProject_CheckInFile(CInternalExtProject* _this, char* fileid)
    {
        return (int)GetExtProject((ExtProjectRoot*)((byte*)_this + 4)).CheckInFile(new string(fileid));
    }

    [DebuggerStepThrough]
    internal unsafe static ExtProjectRoot* InitExtProjectRoot(ExtProjectRoot* _this)
    {
        int handleValue = (int)(IntPtr)GCHandle.Alloc(null);
        *(int*)_this = handleValue;
        return _this;
    }

    [DebuggerStepThrough]
    internal unsafe static void FreeExtProjectRoot(ExtProjectRoot* _this)
    {
        int handleValue = *(int*)_this;
        GCHandle handle = (GCHandle)new IntPtr(handleValue);
        handle.Free();
        *(int*)_this = 0;
    }

    internal unsafe static IPAINetExtProject GetExtProject(ExtProjectRoot* _this)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(int*)_this);
        return (IPAINetExtProject)handle.Target;
    }

    internal unsafe static int GlossaryTranslator_Initialize(CInternalGlossaryTranslator* _this)
    {
        return GetGlossaryTranslator((GlossaryTranslatorRoot*)((byte*)_this + 4)).Initialize();
    }

    /// <summary>
    /// Unlike the other Destroy thunks, this one only forwards. No deleting destructor runs, so the
    /// native object's lifetime stays with the caller.
    /// </summary>
    internal unsafe static int GlossaryTranslator_Destroy(CInternalGlossaryTranslator* _this)
    {
        return GetGlossaryTranslator((GlossaryTranslatorRoot*)((byte*)_this + 4)).Destroy();
    }

    /// <summary>
    /// Attaches the glossary and project in place and converts the timestamp before forwarding.
    /// </summary>
    internal unsafe static int GlossaryTranslator_GetIndexState(CInternalGlossaryTranslator* _this, _FILETIME* timestamp, PAISTRUCT_GLOSSARY* glossary, IPAIProject* project)
    {
        CPAIProject cPAIProject = null;
        CPAIGlossary cPAIGlossary = null;
        cPAIProject = null;
        cPAIGlossary = new CPAIGlossary();
        cPAIGlossary.Attach(new IntPtr(glossary));
        cPAIProject = new CPAIProject();
        cPAIProject.Attach(new IntPtr(project));
        // The FILETIME is read as one 64-bit tick count and turned into a UTC DateTime by
        // FromFileTimeUtc. A negative count makes that conversion throw
        // ArgumentOutOfRangeException, which is not caught here.
        long fileTime = *(long*)timestamp;
        return GetGlossaryTranslator((GlossaryTranslatorRoot*)((byte*)_this + 4)).GetIndexState(DateTime.FromFileTimeUtc(fileTime), cPAIGlossary, cPAIProject);
    }

    internal unsafe static int GlossaryTranslator_CreateGlossaryIndex(CInternalGlossaryTranslator* _this, PAISTRUCT_GLOSSARY* glossary, IPAIProject* project)
    {
        CPAIProject cPAIProject = null;
        CPAIGlossary cPAIGlossary = null;
        cPAIProject = null;
        cPAIGlossary = new CPAIGlossary();
        cPAIGlossary.Attach(new IntPtr(glossary));
        cPAIProject = new CPAIProject();
        cPAIProject.Attach(new IntPtr(project));
        return GetGlossaryTranslator((GlossaryTranslatorRoot*)((byte*)_this + 4)).CreateGlossaryIndex(cPAIGlossary, cPAIProject);
    }

    /// <summary>
    /// The CSV path is copied into a managed string, and the project is attached in place.
    /// </summary>
    internal unsafe static int GlossaryTranslator_CreateProjectIndex(CInternalGlossaryTranslator* _this, char* csvpath, IPAIProject* project)
    {
        CPAIProject cPAIProject = null;
        cPAIProject = new CPAIProject();
        cPAIProject.Attach(new IntPtr(project));
        return GetGlossaryTranslator((GlossaryTranslatorRoot*)((byte*)_this + 4)).CreateProjectIndex(new string(csvpath), cPAIProject);
    }

    internal unsafe static int GlossaryTranslator_CloseGlossary(CInternalGlossaryTranslator* _this, PAISTRUCT_GLOSSARY* glossary, IPAIProject* project)
    {
        CPAIProject cPAIProject = null;
        CPAIGlossary cPAIGlossary = null;
        cPAIProject = null;
        cPAIGlossary = new CPAIGlossary();
        cPAIGlossary.Attach(new IntPtr(glossary));
        cPAIProject = new CPAIProject();
        cPAIProject.Attach(new IntPtr(project));
        return GetGlossaryTranslator((GlossaryTranslatorRoot*)((byte*)_this + 4)).CloseGlossary(cPAIGlossary, cPAIProject);
    }

    /// <summary>
    /// Glossary, project and result list are all attached without an Attached check. The source
    /// string is copied and minmatch is forwarded unchanged.
    /// </summary>
    internal unsafe static int GlossaryTranslator_TranslateFromGlossary(CInternalGlossaryTranslator* _this, PAISTRUCT_GLOSSARY* glossary, IPAIProject* project, char* str, int minmatch, IPAITranslations* trans)
    {
        CPAITranslations cPAITranslations = null;
        CPAIProject cPAIProject = null;
        CPAIGlossary cPAIGlossary = null;
        cPAIProject = null;
        cPAITranslations = null;
        cPAIGlossary = new CPAIGlossary();
        cPAIGlossary.Attach(new IntPtr(glossary));
        cPAIProject = new CPAIProject();
        cPAIProject.Attach(new IntPtr(project));
        cPAITranslations = new CPAITranslations();
        cPAITranslations.Attach(new IntPtr(trans));
        return GetGlossaryTranslator((GlossaryTranslatorRoot*)((byte*)_this + 4)).TranslateFromGlossary(cPAIGlossary, cPAIProject, new string(str), minmatch, cPAITranslations);
    }

    /// <summary>
    /// Same as the glossary lookup but against the project alone. Matches go straight into the
    /// caller's translation list.
    /// </summary>
    internal unsafe static int GlossaryTranslator_TranslateFromProject(CInternalGlossaryTranslator* _this, IPAIProject* project, char* str, int minmatch, IPAITranslations* trans)
    {
        CPAITranslations cPAITranslations = null;
        CPAIProject cPAIProject = null;
        cPAITranslations = null;
        cPAIProject = new CPAIProject();
        cPAIProject.Attach(new IntPtr(project));
        cPAITranslations = new CPAITranslations();
        cPAITranslations.Attach(new IntPtr(trans));
        return GetGlossaryTranslator((GlossaryTranslatorRoot*)((byte*)_this + 4)).TranslateFromProject(cPAIProject, new string(str), minmatch, cPAITranslations);
    }

    internal unsafe static int GlossaryTranslator_OnAddGlossary(CInternalGlossaryTranslator* _this, PAISTRUCT_GLOSSARY* glossary, IPAIProject* project)
    {
        CPAIProject cPAIProject = null;
        CPAIGlossary cPAIGlossary = null;
        cPAIProject = null;
        cPAIGlossary = new CPAIGlossary();
        cPAIGlossary.Attach(new IntPtr(glossary));
        cPAIProject = new CPAIProject();
        cPAIProject.Attach(new IntPtr(project));
        return GetGlossaryTranslator((GlossaryTranslatorRoot*)((byte*)_this + 4)).OnAddGlossary(cPAIGlossary, cPAIProject);
    }

    internal unsafe static int GlossaryTranslator_OnRemoveGlossary(CInternalGlossaryTranslator* _this, PAISTRUCT_GLOSSARY* glossary, IPAIProject* project)
    {
        CPAIProject cPAIProject = null;
        CPAIGlossary cPAIGlossary = null;
        cPAIProject = null;
        cPAIGlossary = new CPAIGlossary();
        cPAIGlossary.Attach(new IntPtr(glossary));
        cPAIProject = new CPAIProject();
        cPAIProject.Attach(new IntPtr(project));
        return GetGlossaryTranslator((GlossaryTranslatorRoot*)((byte*)_this + 4)).OnRemoveGlossary(cPAIGlossary, cPAIProject);
    }

    internal unsafe static int GlossaryTranslator_OnManageGlossaries(CInternalGlossaryTranslator* _this)
    {
        return GetGlossaryTranslator((GlossaryTranslatorRoot*)((byte*)_this + 4)).OnManageGlossaries();
    }

    /// <summary>
    /// The strings are copied, while the language ids and cat pass through unchanged.
    /// </summary>
    internal unsafe static int GlossaryTranslator_StoreTranslation(CInternalGlossaryTranslator* _this, PAISTRUCT_GLOSSARY* glossary, IPAIProject* project, char* srcstr, char* trnstr, ushort lang1, ushort lang2, int cat)
    {
        CPAIProject cPAIProject = null;
        CPAIGlossary cPAIGlossary = null;
        cPAIProject = null;
        cPAIGlossary = new CPAIGlossary();
        cPAIGlossary.Attach(new IntPtr(glossary));
        cPAIProject = new CPAIProject();
        cPAIProject.Attach(new IntPtr(project));
        return GetGlossaryTranslator((GlossaryTranslatorRoot*)((byte*)_this + 4)).StoreTranslation(cPAIGlossary, cPAIProject, new string(srcstr), new string(trnstr), lang1, lang2, cat);
    }

    /// <summary>
    /// Same handle-slot scheme, but the slot is pointer-sized so that the handle fits on 64-bit
    /// too; the target is set by SetGlossaryTranslator.
    /// </summary>
    [DebuggerStepThrough]
    internal unsafe static GlossaryTranslatorRoot* InitGlossaryTranslatorRoot(GlossaryTranslatorRoot* _this)
    {
        // Get and Set for this root read the same IntPtr-sized slot, so this root must be handled
        // only through the IntPtr-based helpers and never the int-based ones of the other roots.
        IntPtr handleValue = (IntPtr)GCHandle.Alloc(null);
        *(IntPtr*)_this = handleValue;
        return _this;
    }

    [DebuggerStepThrough]
    internal unsafe static void FreeGlossaryTranslatorRoot(GlossaryTranslatorRoot* _this)
    {
        IntPtr handleValue = *(IntPtr*)_this;
        GCHandle handle = (GCHandle)handleValue;
        handle.Free();
        *(IntPtr*)_this = IntPtr.Zero;
    }

    internal unsafe static IPAINetGlossaryTranslator GetGlossaryTranslator(GlossaryTranslatorRoot* _this)
    {
        GCHandle handle = (GCHandle)(*(IntPtr*)_this);
        return (IPAINetGlossaryTranslator)handle.Target;
    }

    /// <summary>
    /// Both wrappers must attach. If either fails, 1 is returned and the segmenter is not called.
    /// action is cast to enmParsingTypes as given.
    /// </summary>
    internal unsafe static int Segmenter_MakeSegments(CInternalSegmenter* _this, IPAIToken* token, int action, IPAITokenSegments* segments)
    {
        CPAITokenSegments cPAITokenSegments = null;
        CPAIToken cPAIToken = null;
        cPAITokenSegments = null;
        cPAIToken = new CPAIToken();
        cPAIToken.Attach(new IntPtr(token));
        if (!cPAIToken.Attached)
        {
            return 1;
        }
        cPAITokenSegments = new CPAITokenSegments();
        cPAITokenSegments.Attach(new IntPtr(segments));
        if (!cPAITokenSegments.Attached)
        {
            return 1;
        }
        return (int)GetSegmenter((SegmenterRoot*)((byte*)_this + 4)).MakeSegments(cPAIToken, (enmParsingTypes)action, cPAITokenSegments);
    }

    /// <summary>
    /// Managed Destroy first, then the native object is deleted. The segmenter's result is what the
    /// caller sees.
    /// </summary>
    internal unsafe static int Segmenter_Destroy(CInternalSegmenter* _this)
    {
        int result = (int)GetSegmenter((SegmenterRoot*)((byte*)_this + 4)).Destroy();
        if (_this != null)
        {
            Segmenter_DeletingDestructor(_this, 1u);
        }
        return result;
    }

    internal unsafe static void* Segmenter_DeletingDestructor(CInternalSegmenter* _this, uint flags)
    {
        Segmenter_Destructor(_this);
        if ((flags & 1u) != 0)
        {
            delete(_this);
        }
        return _this;
    }

    /// <summary>
    /// The segmenter root uses the 4-byte handle slot, like all roots except
    /// GlossaryTranslatorRoot.
    /// </summary>
    [DebuggerStepThrough]
    internal unsafe static SegmenterRoot* InitSegmenterRoot(SegmenterRoot* _this)
    {
        int handleValue = (int)(IntPtr)GCHandle.Alloc(null);
        *(int*)_this = handleValue;
        return _this;
    }

    [DebuggerStepThrough]
    internal unsafe static void FreeSegmenterRoot(SegmenterRoot* _this)
    {
        int handleValue = *(int*)_this;
        GCHandle handle = (GCHandle)new IntPtr(handleValue);
        handle.Free();
        *(int*)_this = 0;
    }

    internal unsafe static IPAINetSegmenter GetSegmenter(SegmenterRoot* _this)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(int*)_this);
        return (IPAINetSegmenter)handle.Target;
    }

    /// <summary>
    /// langid is widened to int and the code page is passed unchanged.
    /// </summary>
    internal unsafe static int SpellCheck_SetLanguage(CInternalSpellCheck* _this, ushort langid, uint codepage)
    {
        return (int)GetSpellCheck((SpellCheckRoot*)((byte*)_this + 4)).SetLanguage((int)langid, codepage);
    }

    /// <summary>
    /// paths is an array of count null-terminated strings, copied in order. A count of 0 yields an
    /// empty array. A negative count makes the array creation throw OverflowException, which is not
    /// caught here.
    /// </summary>
    internal unsafe static int SpellCheck_SetCustomDictionaries(CInternalSpellCheck* _this, int count, char** paths)
    {
        int i = 0;
        string[] dictionaryPaths = null;
        dictionaryPaths = new string[count];
        for (i = 0; i < count; i++)
        {
            dictionaryPaths[i] = new string(paths[i]);
        }
        return (int)GetSpellCheck((SpellCheckRoot*)((byte*)_this + 4)).SetCustomDictionaries(dictionaryPaths);
    }

    /// <summary>
    /// The result object must attach, or 1 is returned before the checker runs. flags pass through
    /// unchanged.
    /// </summary>
    internal unsafe static int SpellCheck_CheckSpelling(CInternalSpellCheck* _this, char* word, uint flags, IPAISpellCheckResult* result)
    {
        CPAISpellCheckResult cPAISpellCheckResult = null;
        cPAISpellCheckResult = new CPAISpellCheckResult();
        cPAISpellCheckResult.Attach(new IntPtr(result));
        if (!cPAISpellCheckResult.Attached)
        {
            return 1;
        }
        return (int)GetSpellCheck((SpellCheckRoot*)((byte*)_this + 4)).CheckSpelling(new string(word), flags, cPAISpellCheckResult);
    }

    /// <summary>
    /// The dialog check uses the same rule: an unattached result object gives 1 without calling the
    /// checker.
    /// </summary>
    internal unsafe static int SpellCheck_CheckWithDialog(CInternalSpellCheck* _this, char* text, IPAISpellCheckResult* result)
    {
        CPAISpellCheckResult cPAISpellCheckResult = null;
        cPAISpellCheckResult = new CPAISpellCheckResult();
        cPAISpellCheckResult.Attach(new IntPtr(result));
        if (!cPAISpellCheckResult.Attached)
        {
            return 1;
        }
        return (int)GetSpellCheck((SpellCheckRoot*)((byte*)_this + 4)).CheckWithDialog(new string(text), cPAISpellCheckResult);
    }

    /// <summary>
    /// Managed Destroy runs before the native object is deleted, and its result is returned.
    /// </summary>
    internal unsafe static int SpellCheck_Destroy(CInternalSpellCheck* _this)
    {
        int result = (int)GetSpellCheck((SpellCheckRoot*)((byte*)_this + 4)).Destroy();
        if (_this != null)
        {
            SpellCheck_DeletingDestructor(_this, 1u);
        }
        return result;
    }

    internal unsafe static void* SpellCheck_DeletingDestructor(CInternalSpellCheck* _this, uint flags)
    {
        SpellCheck_Destructor(_this);
        if ((flags & 1u) != 0)
        {
            delete(_this);
        }
        return _this;
    }

    [DebuggerStepThrough]
    internal unsafe static SpellCheckRoot* InitSpellCheckRoot(SpellCheckRoot* _this)
    {
        int handleValue = (int)(IntPtr)GCHandle.Alloc(null);
        *(int*)_this = handleValue;
        return _this;
    }

    [DebuggerStepThrough]
    internal unsafe static void FreeSpellCheckRoot(SpellCheckRoot* _this)
    {
        int handleValue = *(int*)_this;
        GCHandle handle = (GCHandle)new IntPtr(handleValue);
        handle.Free();
        *(int*)_this = 0;
    }

    internal unsafe static IPAINetSpellCheck GetSpellCheck(SpellCheckRoot* _this)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(int*)_this);
        return (IPAINetSpellCheck)handle.Target;
    }

    /// <summary>
    /// GetType here is the interface's own member returning an int, not object.GetType. Its value
    /// goes to *type, and 0 is always returned.
    /// </summary>
    internal unsafe static int StandardResourceInfo_GetType(CInternalStandardResourceInfo* _this, int* type)
    {
        *type = GetStandardResourceInfo((StandardResourceInfoRoot*)((byte*)_this + 4)).GetType();
        return 0;
    }

    /// <summary>
    /// The path from GetData is copied into the caller's buffer, with 256 passed as the element
    /// limit. The temporary-file flag is written as 1 or 0, and both outputs are written whatever
    /// the result.
    /// </summary>
    internal unsafe static int StandardResourceInfo_GetData(CInternalStandardResourceInfo* _this, char* filepath, int* bTemporary)
    {
        string filepathValue = null;
        filepathValue = null;
        bool temporaryFile = default(bool);
        int result = GetStandardResourceInfo((StandardResourceInfoRoot*)((byte*)_this + 4)).GetData(ref filepathValue, ref temporaryFile);
        CopyStringToBuffer(filepathValue, filepath, 256);
        *bTemporary = (temporaryFile ? 1 : 0);
        return result;
    }

    /// <summary>
    /// Line, column and length are written only when the call returns 0. On failure the caller's
    /// values stay as they were. The -1 starts are what the handler sees, and endCol goes to len.
    /// </summary>
    internal unsafe static int StandardResourceInfo_GetTokenTextPosition(CInternalStandardResourceInfo* _this, IPAIToken* token, int* line, int* col, int* len)
    {
        CPAIToken cPAIToken = null;
        cPAIToken = new CPAIToken();
        cPAIToken.Attach(new IntPtr(token));
        int row = -1;
        int startCol = -1;
        int endCol = -1;
        int result = GetStandardResourceInfo((StandardResourceInfoRoot*)((byte*)_this + 4)).GetTokenTextPosition(cPAIToken, ref row, ref startCol, ref endCol);
        if (result == 0)
        {
            *line = row;
            *col = startCol;
            *len = endCol;
        }
        return result;
    }

    /// <summary>
    /// Managed Destroy runs first, then the native object is deleted with flag 1.
    /// </summary>
    internal unsafe static int StandardResourceInfo_Destroy(CInternalStandardResourceInfo* _this)
    {
        int result = GetStandardResourceInfo((StandardResourceInfoRoot*)((byte*)_this + 4)).Destroy();
        if (_this != null)
        {
            StandardResourceInfo_DeletingDestructor(_this, 1u);
        }
        return result;
    }

    internal unsafe static void* StandardResourceInfo_DeletingDestructor(CInternalStandardResourceInfo* _this, uint flags)
    {
        StandardResourceInfo_Destructor(_this);
        if ((flags & 1u) != 0)
        {
            delete(_this);
        }
        return _this;
    }

    [DebuggerStepThrough]
    internal unsafe static StandardResourceInfoRoot* InitStandardResourceInfoRoot(StandardResourceInfoRoot* _this)
    {
        int handleValue = (int)(IntPtr)GCHandle.Alloc(null);
        *(int*)_this = handleValue;
        return _this;
    }

    [DebuggerStepThrough]
    internal unsafe static void FreeStandardResourceInfoRoot(StandardResourceInfoRoot* _this)
    {
        int handleValue = *(int*)_this;
        GCHandle handle = (GCHandle)new IntPtr(handleValue);
        handle.Free();
        *(int*)_this = 0;
    }

    internal unsafe static IPAINetStandardResourceInfo GetStandardResourceInfo(StandardResourceInfoRoot* _this)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(int*)_this);
        return (IPAINetStandardResourceInfo)handle.Target;
    }

    /// <summary>
    /// Every PAIFN_ catch block ends here. The message is logged through the component's own
    /// ApplicationTools only when _collectorAppTools is set. The same fixed negative code is
    /// returned for any exception, so the caller cannot tell failing methods apart by that code.
    /// </summary>
    internal unsafe static int HandleException(Exception ex, string method, AddInComponent component)
    {
        if (_collectorAppTools != null)
        {
            string message = string.Format("Unhandled Exception in Add-In. Component='{0}' Method='{1}' Message='{2}'", component, method, ex.Message);
            component.ApplicationTools.WriteLog(message, ATLogType.Error);
        }
        return -2147221400;
    }

    /// <summary>
    /// An AddInIndex of -1 means no add-in is selected. The function then returns 0 and leaves
    /// *pbDisregard unwritten.
    /// </summary>
    internal unsafe static int PAIFN_DisregardFunction(char* name, int* pbDisregard)
    {
        string functionName = null;
        if (AddInIndex == -1)
        {
            return 0;
        }
        functionName = new string(name);
        // Drops the first six characters: "PAIFN_Exit" becomes "Exit". A name shorter than six
        // characters makes Remove throw ArgumentOutOfRangeException, which is not caught here.
        functionName = functionName.Remove(0, 6);
        *pbDisregard = (AddInManager.DisregardMethod(AddInIndex, functionName) ? 1 : 0);
        return 0;
    }

    /// <summary>
    /// Index 0 runs discovery, so callers must enumerate from 0 upward. Later indexes only read the
    /// token list built then. A missing token returns 1, which ends the enumeration.
    /// </summary>
    internal unsafe static int PAIFN_EnumAddIns(int nIndex, PAISTRUCT_ADDININFO* addininfo)
    {
        AddInToken addInToken = null;
        CPAIApplicationTools cPAIApplicationTools = null;
        string directoryName = null;
        cPAIApplicationTools = null;
        addInToken = null;
        if (nIndex == 0)
        {
            // Add-ins are searched for relative to the folder of this assembly. The collector
            // application tools are attached so discovery can use them.
            directoryName = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            AddInManager.SetAddInRootPath(directoryName);
            cPAIApplicationTools = new CPAIApplicationTools();
            cPAIApplicationTools.Attach(new IntPtr(_collectorAppTools));
            AddInManager.DetermineAddIns(cPAIApplicationTools);
        }
        addInToken = AddInManager.GetAddInToken(nIndex);
        if (addInToken == null)
        {
            return 1;
        }
        *(int*)addininfo = addInToken.Index;
        // The token's index fills the first 4 bytes and its path is copied starting at offset 4,
        // with 300 passed as the element limit.
        CopyStringToBuffer(addInToken.Path, (char*)((byte*)addininfo + 4), 300);
        return 0;
    }

    /// <summary>
    /// Selects the add-in that all later PAIFN_ calls act on, through the shared static AddInIndex.
    /// The uint is cast to int, so 4294967295 becomes -1, which PAIFN_DisregardFunction treats as
    /// no add-in.
    /// </summary>
    internal static int PAIFN_SwitchAddIn(uint nID)
    {
        AddInIndex = (int)nID;
        return 0;
    }

    /// <summary>
    /// Fills the caller's version struct. The ten 32-bit fields at offsets 0 to 36 get 83 and the
    /// three at 40 to 48 get 0. AddInIndex is not consulted, and 0 is always returned.
    /// </summary>
    internal unsafe static int PAIFN_LoadAddIn(PAISTRUCT_INTERFACE_VERSION* version)
    {
        *(int*)version = 83;
        *(int*)((byte*)version + 4) = 83;
        *(int*)((byte*)version + 8) = 83;
        *(int*)((byte*)version + 12) = 83;
        *(int*)((byte*)version + 16) = 83;
        *(int*)((byte*)version + 20) = 83;
        *(int*)((byte*)version + 24) = 83;
        *(int*)((byte*)version + 28) = 83;
        *(int*)((byte*)version + 32) = 83;
        *(int*)((byte*)version + 36) = 83;
        *(int*)((byte*)version + 40) = 0;
        *(int*)((byte*)version + 44) = 0;
        *(int*)((byte*)version + 48) = 0;
        return 0;
    }

    /// <summary>
    /// The add-in is unloaded only after Exit returns normally. If Exit throws, unloading is
    /// skipped and the HandleException code is returned.
    /// </summary>
    internal static int PAIFN_Exit()
    {
        AddIn addIn = null;
        addIn = AddInManager.RequestAddInComponent<AddIn>(AddInIndex);
        if (addIn == null)
        {
            return 1;
        }
        int result = 0;
        try
        {
            result = addIn.Exit();
            AddInManager.UnloadAddIn(AddInIndex);
        }
        catch (Exception ex)
        {
            return HandleException(ex, "Exit", addIn);
        }
        return result;
    }

    /// <summary>
    /// The text starts empty and is copied into the caller's buffer of ntext elements even when
    /// GetErrorText returns nonzero.
    /// </summary>
    internal unsafe static int PAIFN_GetErrorText(int hr, char* text, int ntext)
    {
        AddIn addIn = null;
        string textValue = null;
        addIn = AddInManager.RequestAddInComponent<AddIn>(AddInIndex);
        if (addIn == null)
        {
            return 1;
        }
        try
        {
            textValue = string.Empty;
            int result = addIn.GetErrorText(hr, ref textValue);
            CopyStringToBuffer(textValue, text, ntext);
            return result;
        }
        catch (Exception ex)
        {
            return HandleException(ex, "GetErrorText", addIn);
        }
    }

    /// <summary>
    /// The native datakey is not forwarded. The add-in receives a null RegistryKey.
    /// </summary>
    internal unsafe static int PAIFN_Setup(HKEY__* datakey)
    {
        AddIn addIn = null;
        addIn = AddInManager.RequestAddInComponent<AddIn>(AddInIndex);
        if (addIn == null)
        {
            return 1;
        }
        try
        {
            return addIn.Setup((RegistryKey)null);
        }
        catch (Exception ex)
        {
            return HandleException(ex, "Setup", addIn);
        }
    }

    /// <summary>
    /// path is copied and reason is cast to enmExpSettingsReasons as given.
    /// </summary>
    internal unsafe static int PAIFN_ExportSettings(char* path, int reason)
    {
        AddIn addIn = null;
        addIn = AddInManager.RequestAddInComponent<AddIn>(AddInIndex);
        if (addIn == null)
        {
            return 1;
        }
        try
        {
            return addIn.ExportSettings(new string(path), (enmExpSettingsReasons)reason);
        }
        catch (Exception ex)
        {
            return HandleException(ex, "ExportSettings", addIn);
        }
    }

    /// <summary>
    /// Same shape as ExportSettings: copied path, reason cast to the same enum, and exceptions
    /// routed to HandleException.
    /// </summary>
    internal unsafe static int PAIFN_ImportSettings(char* path, int reason)
    {
        AddIn addIn = null;
        addIn = AddInManager.RequestAddInComponent<AddIn>(AddInIndex);
        if (addIn == null)
        {
            return 1;
        }
        try
        {
            return addIn.ImportSettings(new string(path), (enmExpSettingsReasons)reason);
        }
        catch (Exception ex)
        {
            return HandleException(ex, "ImportSettings", addIn);
        }
    }

    /// <summary>
    /// The cookie passes through unchanged to the add-in's AbortFunction.
    /// </summary>
    internal static int PAIFN_AbortFunction(int cookie)
    {
        AddIn addIn = null;
        addIn = AddInManager.RequestAddInComponent<AddIn>(AddInIndex);
        if (addIn == null)
        {
            return 1;
        }
        try
        {
            return addIn.AbortFunction(cookie);
        }
        catch (Exception ex)
        {
            return HandleException(ex, "AbortFunction", addIn);
        }
    }

    /// <summary>
    /// Needs the ExportImport component of the selected add-in, and returns 1 if it has none. The
    /// data struct is attached in place.
    /// </summary>
    internal unsafe static int PAIFN_GetExpImpData(PAISTRUCT_EXPIMPDATA* expimpdata)
    {
        ExportImport exportImport = null;
        CExpImpData cExpImpData = null;
        exportImport = AddInManager.RequestAddInComponent<ExportImport>(AddInIndex);
        if (exportImport == null)
        {
            return 1;
        }
        try
        {
            cExpImpData = new CExpImpData();
            cExpImpData.Attach(new IntPtr(expimpdata));
            return exportImport.GetExpImpData(cExpImpData);
        }
        catch (Exception ex)
        {
            return HandleException(ex, "GetExpImpData", exportImport);
        }
    }

    /// <summary>
    /// As in Setup, datakey is not forwarded and the import handler gets a null RegistryKey.
    /// </summary>
    internal unsafe static int PAIFN_Import(char* filename, HKEY__* datakey, IPAIImport* import)
    {
        ExportImport exportImport = null;
        CPAIImport cPAIImport = null;
        exportImport = AddInManager.RequestAddInComponent<ExportImport>(AddInIndex);
        if (exportImport == null)
        {
            return 1;
        }
        try
        {
            cPAIImport = new CPAIImport();
            cPAIImport.Attach(new IntPtr(import));
            return exportImport.Import(new string(filename), (RegistryKey)null, cPAIImport);
        }
        catch (Exception ex)
        {
            return HandleException(ex, "Import", exportImport);
        }
    }

    /// <summary>
    /// Needs the Parser component. The file name is copied, action is cast to enmParsingTypes, and
    /// the custom file is attached in place.
    /// </summary>
    internal unsafe static int PAIFN_ParseFile(char* filename, int action, IPAICustomFile* customfile)
    {
        Parser parser = null;
        string filenameValue = null;
        CPAICustomFile cPAICustomFile = null;
        filenameValue = null;
        cPAICustomFile = null;
        parser = AddInManager.RequestAddInComponent<Parser>(AddInIndex);
        if (parser == null)
        {
            return 1;
        }
        try
        {
            filenameValue = new string(filename);
            cPAICustomFile = new CPAICustomFile();
            cPAICustomFile.Attach(new IntPtr(customfile));
            return (int)parser.ParseFile(filenameValue, (enmParsingTypes)action, cPAICustomFile);
        }
        catch (Exception ex)
        {
            return HandleException(ex, "ParseFile", parser);
        }
    }

    /// <summary>
    /// The null check sits inside the try block here, but a missing parser still returns 1 before
    /// anything is attached.
    /// </summary>
    internal unsafe static int PAIFN_GetCustomParserData(PAISTRUCT_CUSTOMPARSERDATA* customparserdata)
    {
        Parser parser = null;
        CPAICustomParserData cPAICustomParserData = null;
        parser = AddInManager.RequestAddInComponent<Parser>(AddInIndex);
        try
        {
            if (parser == null)
            {
                return 1;
            }
            cPAICustomParserData = new CPAICustomParserData();
            cPAICustomParserData.Attach(new IntPtr(customparserdata));
            return parser.GetCustomParserData(ref cPAICustomParserData);
        }
        catch (Exception ex)
        {
            return HandleException(ex, "GetCustomParserData", parser);
        }
    }

    /// <summary>
    /// rscs points to numrsc resource pointers, each wrapped in order. A count of 0 passes an empty
    /// array.
    /// </summary>
    internal unsafe static int PAIFN_EditCustomRscOptions(IPAIResource** rscs, int numrsc)
    {
        int i = 0;
        Parser parser = null;
        CPAIResource[] resources = null;
        CPAIResource cPAIResource = null;
        parser = AddInManager.RequestAddInComponent<Parser>(AddInIndex);
        if (parser == null)
        {
            return 1;
        }
        try
        {
            resources = new CPAIResource[numrsc];
            for (i = 0; i < numrsc; i++)
            {
                cPAIResource = new CPAIResource();
                cPAIResource.Attach(new IntPtr(rscs[i]));
                resources[i] = cPAIResource;
            }
            return parser.EditCustomRscOptions(resources);
        }
        catch (Exception ex)
        {
            return HandleException(ex, "EditCustomRscOptions", parser);
        }
    }

    /// <summary>
    /// Each of the numopts pointers is wrapped in order, and select is forwarded unchanged.
    /// </summary>
    internal unsafe static int PAIFN_EditCustomFileOptions(IPAIFileOptions** opts, int numopts, int select)
    {
        int i = 0;
        Parser parser = null;
        CPAIFileOptions[] fileOptions = null;
        CPAIFileOptions cPAIFileOptions = null;
        parser = AddInManager.RequestAddInComponent<Parser>(AddInIndex);
        if (parser == null)
        {
            return 1;
        }
        try
        {
            fileOptions = new CPAIFileOptions[numopts];
            for (i = 0; i < numopts; i++)
            {
                cPAIFileOptions = new CPAIFileOptions();
                cPAIFileOptions.Attach(new IntPtr(opts[i]));
                fileOptions[i] = cPAIFileOptions;
            }
            return parser.EditCustomFileOptions(fileOptions, select);
        }
        catch (Exception ex)
        {
            return HandleException(ex, "EditCustomFileOptions", parser);
        }
    }

    /// <summary>
    /// name, desc and path are in and out. The current strings are read through name[0] and the
    /// others, so each must point to a valid null-terminated string. Any nonzero result from the
    /// add-in returns 1 and leaves the pointers unchanged. On success all three are replaced by new
    /// BSTRs.
    /// </summary>
    internal unsafe static int PAIFN_GetTargetPathRule(int index, char** name, char** desc, char** path)
    {
        Parser parser = null;
        string nameValue = null;
        string descValue = null;
        string pathValue = null;
        descValue = null;
        pathValue = null;
        parser = AddInManager.RequestAddInComponent<Parser>(AddInIndex);
        if (parser == null)
        {
            return 1;
        }
        try
        {
            nameValue = new string(name[0]);
            descValue = new string(desc[0]);
            pathValue = new string(path[0]);
            int result = parser.GetTargetPathRule(index, ref nameValue, ref descValue, ref pathValue);
            if (result != 0)
            {
                return 1;
            }
            *name = AllocBstr(nameValue);
            *desc = AllocBstr(descValue);
            *path = AllocBstr(pathValue);
            return result;
        }
        catch (Exception ex)
        {
            return HandleException(ex, "GetTargetPathRule", parser);
        }
    }

    /// <summary>
    /// Returns 0 whatever the add-in reports. *result is written only when the target is non-empty,
    /// so otherwise the caller keeps its prior value.
    /// </summary>
    internal unsafe static int PAIFN_QueryTargetPath(char* par, char* projectpath, char* srcpath, ushort langid, char** result)
    {
        Parser parser = null;
        string target = null;
        parser = AddInManager.RequestAddInComponent<Parser>(AddInIndex);
        if (parser == null)
        {
            return 1;
        }
        try
        {
            target = string.Empty;
            parser.QueryTargetPath(new string(par), new string(projectpath), new string(srcpath), langid, ref target);
            if (target != string.Empty)
            {
                *result = AllocBstr(target);
            }
            return 0;
        }
        catch (Exception ex)
        {
            return HandleException(ex, "QueryTargetPath", parser);
        }
    }

    /// <summary>
    /// A null tagged string from the add-in gives 1 and no output. Otherwise *tagstr gets a new
    /// BSTR.
    /// </summary>
    internal unsafe static int PAIFN_TagString(char* str, char** tagstr, int reason, uint flags)
    {
        Tagging tagging = null;
        string taggedString = null;
        tagging = AddInManager.RequestAddInComponent<Tagging>(AddInIndex);
        if (tagging == null)
        {
            return 1;
        }
        try
        {
            taggedString = tagging.TagString(new string(str), (enmTagReasons)reason, (int)flags);
            if (taggedString == null)
            {
                return 1;
            }
            *tagstr = AllocBstr(taggedString);
            return 0;
        }
        catch (Exception ex)
        {
            return HandleException(ex, "TagString", tagging);
        }
    }

    /// <summary>
    /// Mirrors TagString: null gives 1, otherwise the untagged text is returned as a new BSTR.
    /// </summary>
    internal unsafe static int PAIFN_UntagString(char* tagged_str, char** orig_string, int reason, uint flags)
    {
        Tagging tagging = null;
        string originalString = null;
        tagging = AddInManager.RequestAddInComponent<Tagging>(AddInIndex);
        if (tagging == null)
        {
            return 1;
        }
        try
        {
            originalString = tagging.UntagString(new string(tagged_str), (enmTagReasons)reason, (int)flags);
            if (originalString == null)
            {
                return 1;
            }
            *orig_string = AllocBstr(originalString);
            return 0;
        }
        catch (Exception ex)
        {
            return HandleException(ex, "UntagString", tagging);
        }
    }

    /// <summary>
    /// A nonzero result gives 1 with no outputs. The left tag is always allocated, while the name
    /// and right tag are allocated only when the name is non-empty. For example, name "", left
    /// "&lt;b&gt;", right "&lt;/b&gt;" writes only *tagstrLeft.
    /// </summary>
    internal unsafe static int PAIFN_GetCommonTag(int index, char** name, char** tagstrLeft, char** tagstrRight, int reason, uint flags)
    {
        CustomResource customResource = null;
        string nameValue = null;
        string tagLeft = null;
        string tagRight = null;
        nameValue = null;
        tagLeft = null;
        tagRight = null;
        customResource = AddInManager.RequestAddInComponent<CustomResource>(AddInIndex);
        if (customResource == null)
        {
            return 1;
        }
        try
        {
            nameValue = string.Empty;
            tagLeft = string.Empty;
            tagRight = string.Empty;
            uint result = customResource.GetCommonTag(index, ref nameValue, ref tagLeft, ref tagRight, reason, (int)flags);
            if (result != 0)
            {
                return 1;
            }
            if (!string.IsNullOrEmpty(nameValue))
            {
                *name = AllocBstr(nameValue);
            }
            *tagstrLeft = AllocBstr(tagLeft);
            if (!string.IsNullOrEmpty(nameValue))
            {
                *tagstrRight = AllocBstr(tagRight);
            }
            return 0;
        }
        catch (Exception ex)
        {
            return HandleException(ex, "GetCommonTag", customResource);
        }
    }

    /// <summary>
    /// The tool info struct is attached in place, so the add-in fills the caller's memory directly.
    /// Its result is cast to int.
    /// </summary>
    internal unsafe static int PAIFN_GetToolInfo(int nIndex, PAISTRUCT_TOOLINFO* toolinfo)
    {
        Tools tools = null;
        CPAIToolInfo cPAIToolInfo = null;
        tools = AddInManager.RequestAddInComponent<Tools>(AddInIndex);
        if (tools == null)
        {
            return 1;
        }
        try
        {
            cPAIToolInfo = new CPAIToolInfo();
            cPAIToolInfo.Attach(new IntPtr(toolinfo));
            uint result = tools.GetToolInfo(nIndex, ref cPAIToolInfo);
            toolinfo = (PAISTRUCT_TOOLINFO*)cPAIToolInfo.GetPtr().ToPointer();
            return (int)result;
        }
        catch (Exception ex)
        {
            return HandleException(ex, "GetToolInfo", tools);
        }
    }

    /// <summary>
    /// The add-in fills the caller's tagging struct through the object attached to it; an add-in
    /// that sets the object to null gives 1.
    /// </summary>
    internal unsafe static int PAIFN_ToolGetTaggingData(int tagFormat, PAISTRUCT_TAGGING* data)
    {
        Tools tools = null;
        CPAITagging cPAITagging = null;
        tools = AddInManager.RequestAddInComponent<Tools>(AddInIndex);
        if (tools == null)
        {
            return 1;
        }
        try
        {
            cPAITagging = new CPAITagging();
            cPAITagging.Attach(new IntPtr(data));
            int result = (int)tools.GetTaggingData(tagFormat, ref cPAITagging);
            if (cPAITagging == null)
            {
                return 1;
            }
            data = (PAISTRUCT_TAGGING*)cPAITagging.GetPtr().ToPointer();
            return result;
        }
        catch (Exception ex)
        {
            return HandleException(ex, "ToolGetTaggingData", tools);
        }
    }

    /// <summary>
    /// The bool is turned into a status: true gives 0, false gives 1.
    /// </summary>
    internal unsafe static int PAIFN_ToolGetExportTargetData(char* format, PAISTRUCT_EXPORTTARGET_DATA* data)
    {
        Tools tools = null;
        CPAIExportTargetData cPAIExportTargetData = null;
        tools = AddInManager.RequestAddInComponent<Tools>(AddInIndex);
        if (tools == null)
        {
            return 1;
        }
        try
        {
            cPAIExportTargetData = new CPAIExportTargetData();
            cPAIExportTargetData.Attach(new IntPtr(data));
            return (!tools.ToolGetExportTargetData(new string(format), cPAIExportTargetData)) ? 1 : 0;
        }
        catch (Exception ex)
        {
            return HandleException(ex, "ToolGetExportTargetData", tools);
        }
    }

    /// <summary>
    /// files is a packed array of count entries, each wrapped and given its path and language id
    /// before the list goes to the add-in.
    /// </summary>
    internal unsafe static int PAIFN_ToolHandleExport(char* format, IPAIProject* project, PAISTRUCT_EXPORTTARGET_FILE* files, int count)
    {
        int i = 0;
        Tools tools = null;
        List<CPAIExportTargetFile> exportFiles = null;
        CPAIProject cPAIProject = null;
        CPAIExportTargetFile cPAIExportTargetFile = null;
        cPAIProject = null;
        cPAIExportTargetFile = null;
        tools = AddInManager.RequestAddInComponent<Tools>(AddInIndex);
        if (tools == null)
        {
            return 1;
        }
        try
        {
            exportFiles = new List<CPAIExportTargetFile>();
            cPAIProject = new CPAIProject();
            cPAIProject.Attach(new IntPtr(project));
            for (i = 0; i < count; i++)
            {
                // The entry stride is 522 bytes, so entry 2 starts at files + 1044.
                byte* entry = (byte*)files + i * 522;
                cPAIExportTargetFile = new CPAIExportTargetFile();
                cPAIExportTargetFile.Attach(new IntPtr(entry));
                // The path is read from the start of the entry up to its first null character.
                cPAIExportTargetFile.Path = new string((char*)entry);
                // The language id is the 16-bit value at byte 520 of the entry; for entry 2 that
                // is files + 1564.
                cPAIExportTargetFile.LangID = *(ushort*)(entry + 520);
                exportFiles.Add(cPAIExportTargetFile);
            }
            return (int)tools.ToolHandleExport(new string(format), cPAIProject, exportFiles);
        }
        catch (Exception ex)
        {
            return HandleException(ex, "ToolHandleExport", tools);
        }
    }

    /// <summary>
    /// Both the options struct and the resource are attached in place, and nIndex picks the tool.
    /// </summary>
    internal unsafe static int PAIFN_ToolOptimizeLayout(int nIndex, IPAIResource* resource, PAISTRUCT_OPTIMIZELAYOUT* options)
    {
        Tools tools = null;
        CPAIResource cPAIResource = null;
        CPAIOptimizeLayout cPAIOptimizeLayout = null;
        cPAIResource = null;
        cPAIOptimizeLayout = null;
        tools = AddInManager.RequestAddInComponent<Tools>(AddInIndex);
        if (tools == null)
        {
            return 1;
        }
        try
        {
            cPAIOptimizeLayout = new CPAIOptimizeLayout();
            cPAIOptimizeLayout.Attach(new IntPtr(options));
            cPAIResource = new CPAIResource();
            cPAIResource.Attach(new IntPtr(resource));
            return (int)tools.ToolOptimizeLayout(nIndex, cPAIResource, cPAIOptimizeLayout);
        }
        catch (Exception ex)
        {
            return HandleException(ex, "ToolOptimizeLayout", tools);
        }
    }

    /// <summary>
    /// The tool gets the application tools passed in this call, not the collector pointer used
    /// during enumeration.
    /// </summary>
    internal unsafe static int PAIFN_ExecuteTool(int nIndex, IPAIApplicationTools* apptools)
    {
        Tools tools = null;
        CPAIApplicationTools cPAIApplicationTools = null;
        tools = AddInManager.RequestAddInComponent<Tools>(AddInIndex);
        if (tools == null)
        {
            return 1;
        }
        try
        {
            cPAIApplicationTools = new CPAIApplicationTools();
            cPAIApplicationTools.Attach(new IntPtr(apptools));
            return (int)tools.ExecuteTool(nIndex, cPAIApplicationTools);
        }
        catch (Exception ex)
        {
            return HandleException(ex, "ExecuteTool", tools);
        }
    }

    /// <summary>
    /// The resource and checker must both attach. Otherwise 1 is returned and the check component
    /// is not called.
    /// </summary>
    internal unsafe static int PAIFN_BeginCheckTokens(IPAIResource* resource, IPAITokenCheck* checker)
    {
        TokenCheck tokenCheck = null;
        CPAIResource cPAIResource = null;
        CPAITokenCheck cPAITokenCheck = null;
        cPAIResource = null;
        cPAITokenCheck = null;
        tokenCheck = AddInManager.RequestAddInComponent<TokenCheck>(AddInIndex);
        if (tokenCheck == null)
        {
            return 1;
        }
        try
        {
            cPAIResource = new CPAIResource();
            cPAIResource.Attach(new IntPtr(resource));
            cPAITokenCheck = new CPAITokenCheck();
            cPAITokenCheck.Attach(new IntPtr(checker));
            if (!cPAIResource.Attached || !cPAITokenCheck.Attached)
            {
                return 1;
            }
            return (int)tokenCheck.BeginCheckTokens(cPAIResource, cPAITokenCheck);
        }
        catch (Exception ex)
        {
            return HandleException(ex, "BeginCheckTokens", tokenCheck);
        }
    }

    /// <summary>
    /// All three wrappers must attach before CheckToken runs; if any fails, 1 is returned.
    /// </summary>
    internal unsafe static int PAIFN_CheckToken(IPAIToken* tok, IPAIResource* resource, IPAITokenCheck* checker)
    {
        TokenCheck tokenCheck = null;
        CPAIToken cPAIToken = null;
        CPAIResource cPAIResource = null;
        CPAITokenCheck cPAITokenCheck = null;
        cPAIToken = null;
        cPAIResource = null;
        cPAITokenCheck = null;
        tokenCheck = AddInManager.RequestAddInComponent<TokenCheck>(AddInIndex);
        if (tokenCheck == null)
        {
            return 1;
        }
        try
        {
            cPAIToken = new CPAIToken();
            cPAIToken.Attach(new IntPtr(tok));
            cPAIResource = new CPAIResource();
            cPAIResource.Attach(new IntPtr(resource));
            cPAITokenCheck = new CPAITokenCheck();
            cPAITokenCheck.Attach(new IntPtr(checker));
            if (!cPAIResource.Attached || !cPAITokenCheck.Attached || !cPAIToken.Attached)
            {
                return 1;
            }
            return (int)tokenCheck.CheckToken(cPAIToken, cPAIResource, cPAITokenCheck);
        }
        catch (Exception ex)
        {
            return HandleException(ex, "CheckToken", tokenCheck);
        }
    }

    /// <summary>
    /// The same attach rule as BeginCheckTokens applies before EndCheckTokens is forwarded.
    /// </summary>
    internal unsafe static int PAIFN_EndCheckTokens(IPAIResource* resource, IPAITokenCheck* checker)
    {
        TokenCheck tokenCheck = null;
        CPAIResource cPAIResource = null;
        CPAITokenCheck cPAITokenCheck = null;
        cPAIResource = null;
        cPAITokenCheck = null;
        tokenCheck = AddInManager.RequestAddInComponent<TokenCheck>(AddInIndex);
        if (tokenCheck == null)
        {
            return 1;
        }
        try
        {
            cPAIResource = new CPAIResource();
            cPAIResource.Attach(new IntPtr(resource));
            cPAITokenCheck = new CPAITokenCheck();
            cPAITokenCheck.Attach(new IntPtr(checker));
            if (!cPAIResource.Attached || !cPAITokenCheck.Attached)
            {
                return 1;
            }
            return (int)tokenCheck.EndCheckTokens(cPAIResource, cPAITokenCheck);
        }
        catch (Exception ex)
        {
            return HandleException(ex, "EndCheckTokens", tokenCheck);
        }
    }

    /// <summary>
    /// *text is written only when the option text is non-empty. Exceptions are logged under the
    /// name GetCustomCheckOptions.
    /// </summary>
    internal unsafe static int PAIFN_GetCustomCheckOption(int check, char** text)
    {
        TokenCheck tokenCheck = null;
        string textValue = null;
        tokenCheck = AddInManager.RequestAddInComponent<TokenCheck>(AddInIndex);
        if (tokenCheck == null)
        {
            return 1;
        }
        try
        {
            textValue = string.Empty;
            uint result = tokenCheck.GetCustomCheckOption(check, ref textValue);
            if (textValue != string.Empty)
            {
                *text = AllocBstr(textValue);
            }
            return (int)result;
        }
        catch (Exception ex)
        {
            return HandleException(ex, "GetCustomCheckOptions", tokenCheck);
        }
    }

    /// <summary>
    /// The result list must attach, or 1 is returned. minmatch and maxcount pass through unchanged.
    /// </summary>
    internal unsafe static int PAIFN_Translate(char* str, int minmatch, int maxcount, IPAITranslations* trans)
    {
        Translations translations = null;
        CPAITranslations cPAITranslations = null;
        cPAITranslations = null;
        translations = AddInManager.RequestAddInComponent<Translations>(AddInIndex);
        if (translations == null)
        {
            return 1;
        }
        try
        {
            cPAITranslations = new CPAITranslations();
            cPAITranslations.Attach(new IntPtr(trans));
            if (!cPAITranslations.Attached)
            {
                return 1;
            }
            return (int)translations.Translate(new string(str), minmatch, maxcount, cPAITranslations);
        }
        catch (Exception ex)
        {
            return HandleException(ex, "Translate", translations);
        }
    }

    /// <summary>
    /// The translate data struct is attached in place so the add-in fills it directly.
    /// </summary>
    internal unsafe static int PAIFN_GetTranslateData(PAISTRUCT_TRANSLATEDATA* transdata)
    {
        Translations translations = null;
        CPAITranslateData cPAITranslateData = null;
        translations = AddInManager.RequestAddInComponent<Translations>(AddInIndex);
        if (translations == null)
        {
            return 1;
        }
        try
        {
            cPAITranslateData = new CPAITranslateData();
            cPAITranslateData.Attach(new IntPtr(transdata));
            return (int)translations.GetTranslateData(cPAITranslateData);
        }
        catch (Exception ex)
        {
            return HandleException(ex, "GetTranslateData", translations);
        }
    }

    /// <summary>
    /// Only the term and the two language ids are passed. The add-in's result is cast to int.
    /// </summary>
    internal unsafe static int PAIFN_LookupTerminology(char* str, ushort lang1, ushort lang2)
    {
        Translations translations = null;
        translations = AddInManager.RequestAddInComponent<Translations>(AddInIndex);
        if (translations == null)
        {
            return 1;
        }
        try
        {
            return (int)translations.LookupTerminology(new string(str), lang1, lang2);
        }
        catch (Exception ex)
        {
            return HandleException(ex, "LookupTerminology", translations);
        }
    }

    internal unsafe static int PAIFN_StoreTerminology(char* src, char* trn, ushort lang1, ushort lang2)
    {
        Translations translations = null;
        translations = AddInManager.RequestAddInComponent<Translations>(AddInIndex);
        if (translations == null)
        {
            return 1;
        }
        try
        {
            return (int)translations.StoreTerminology(new string(src), new string(trn), lang1, lang2);
        }
        catch (Exception ex)
        {
            return HandleException(ex, "StoreTerminology", translations);
        }
    }

    /// <summary>
    /// Returns 0 when the add-in fills connection inx, and 1 when it reports false.
    /// </summary>
    internal unsafe static int PAIFN_GetTransConnection(int inx, PAISTRUCT_TRANSCONNECTION* connection)
    {
        Translations translations = null;
        CPAITransConnection cPAITransConnection = null;
        translations = AddInManager.RequestAddInComponent<Translations>(AddInIndex);
        if (translations == null)
        {
            return 1;
        }
        try
        {
            cPAITransConnection = new CPAITransConnection();
            cPAITransConnection.Attach(new IntPtr(connection));
            return (!translations.GetTransConnection(inx, cPAITransConnection)) ? 1 : 0;
        }
        catch (Exception ex)
        {
            return HandleException(ex, "GetTransConnection", translations);
        }
    }

    /// <summary>
    /// Any nonzero bActivate means activate. The type is cast to TranslationType as given, and 0 is
    /// returned unless an exception occurs.
    /// </summary>
    internal unsafe static int PAIFN_ActivateTransConnection(char* id, uint type, int bActivate)
    {
        Translations translations = null;
        byte active = 0;
        translations = AddInManager.RequestAddInComponent<Translations>(AddInIndex);
        if (translations == null)
        {
            return 1;
        }
        try
        {
            active = (byte)((bActivate != 0) ? 1 : 0);
            translations.ActivateTransConnection(new string(id), (TranslationType)(int)type, active != 0);
            return 0;
        }
        catch (Exception ex)
        {
            return HandleException(ex, "ActivateTransConnection", translations);
        }
    }

    /// <summary>
    /// The result list must attach. The cookie passes through unchanged to the add-in.
    /// </summary>
    internal unsafe static int PAIFN_GetTerminology(char* str, IPAITranslations* trans, int cookie)
    {
        Translations translations = null;
        CPAITranslations cPAITranslations = null;
        cPAITranslations = null;
        translations = AddInManager.RequestAddInComponent<Translations>(AddInIndex);
        if (translations == null)
        {
            return 1;
        }
        try
        {
            cPAITranslations = new CPAITranslations();
            cPAITranslations.Attach(new IntPtr(trans));
            if (!cPAITranslations.Attached)
            {
                return 1;
            }
            return (int)translations.GetTerminology(new string(str), cPAITranslations, cookie);
        }
        catch (Exception ex)
        {
            return HandleException(ex, "GetTerminology", translations);
        }
    }

    /// <summary>
    /// Same attach check as GetTerminology, without a cookie.
    /// </summary>
    internal unsafe static int PAIFN_GetSyncTerminology(char* str, IPAITranslations* trans)
    {
        Translations translations = null;
        CPAITranslations cPAITranslations = null;
        cPAITranslations = null;
        translations = AddInManager.RequestAddInComponent<Translations>(AddInIndex);
        if (translations == null)
        {
            return 1;
        }
        try
        {
            cPAITranslations = new CPAITranslations();
            cPAITranslations.Attach(new IntPtr(trans));
            if (!cPAITranslations.Attached)
            {
                return 1;
            }
            return (int)translations.GetSyncTerminology(new string(str), cPAITranslations);
        }
        catch (Exception ex)
        {
            return HandleException(ex, "GetSyncTerminology", translations);
        }
    }

    /// <summary>
    /// The term is copied, and the result list must attach before the search runs.
    /// </summary>
    internal unsafe static int PAIFN_SearchTerminology(char* term, IPAITranslations* trans)
    {
        Translations translations = null;
        CPAITranslations cPAITranslations = null;
        cPAITranslations = null;
        translations = AddInManager.RequestAddInComponent<Translations>(AddInIndex);
        if (translations == null)
        {
            return 1;
        }
        try
        {
            cPAITranslations = new CPAITranslations();
            cPAITranslations.Attach(new IntPtr(trans));
            if (!cPAITranslations.Attached)
            {
                return 1;
            }
            return (int)translations.SearchTerminology(new string(term), cPAITranslations);
        }
        catch (Exception ex)
        {
            return HandleException(ex, "SearchTerminology", translations);
        }
    }

    /// <summary>
    /// Matches go into the caller's list. minmatch and maxcount are forwarded unchanged.
    /// </summary>
    internal unsafe static int PAIFN_GetConcordances(char* str, int minmatch, int maxcount, IPAITranslations* trans)
    {
        Translations translations = null;
        CPAITranslations cPAITranslations = null;
        cPAITranslations = null;
        translations = AddInManager.RequestAddInComponent<Translations>(AddInIndex);
        if (translations == null)
        {
            return 1;
        }
        try
        {
            cPAITranslations = new CPAITranslations();
            cPAITranslations.Attach(new IntPtr(trans));
            if (!cPAITranslations.Attached)
            {
                return 1;
            }
            return (int)translations.GetConcordances(new string(str), minmatch, maxcount, cPAITranslations);
        }
        catch (Exception ex)
        {
            return HandleException(ex, "GetConcordances", translations);
        }
    }

    /// <summary>
    /// Both strings are copied, while the language ids and cat pass through as given.
    /// </summary>
    internal unsafe static int PAIFN_StoreTranslation(char* scstr, char* trnstr, ushort lang1, ushort lang2, int cat)
    {
        Translations translations = null;
        translations = AddInManager.RequestAddInComponent<Translations>(AddInIndex);
        if (translations == null)
        {
            return 1;
        }
        try
        {
            return (int)translations.StoreTranslation(new string(scstr), new string(trnstr), lang1, lang2, cat);
        }
        catch (Exception ex)
        {
            return HandleException(ex, "StoreTranslation", translations);
        }
    }

    /// <summary>
    /// Needs the Spelling component, and the data struct must attach before it is filled.
    /// </summary>
    internal unsafe static int PAIFN_GetSpellCheckData(ushort langid, PAISTRUCT_SPELLCHECKDATA* spellcheckdata)
    {
        Spelling spelling = null;
        CPAISpellCheckData cPAISpellCheckData = null;
        cPAISpellCheckData = null;
        spelling = AddInManager.RequestAddInComponent<Spelling>(AddInIndex);
        if (spelling == null)
        {
            return 1;
        }
        try
        {
            cPAISpellCheckData = new CPAISpellCheckData();
            cPAISpellCheckData.Attach(new IntPtr(spellcheckdata));
            if (!cPAISpellCheckData.Attached)
            {
                return 1;
            }
            return (int)spelling.GetSpellCheckData(langid, cPAISpellCheckData);
        }
        catch (Exception ex)
        {
            return HandleException(ex, "GetSpellCheckData", spelling);
        }
    }

    /// <summary>
    /// nEvent is cast to the event enum without a range check, so values the enum does not name
    /// reach the handler unchanged.
    /// </summary>
    internal unsafe static int PAIFN_OnProjectEvent(int nEvent, IPAIProject* project)
    {
        Events events = null;
        CPAIProject cPAIProject = null;
        events = AddInManager.RequestAddInComponent<Events>(AddInIndex);
        if (events == null)
        {
            return 1;
        }
        try
        {
            cPAIProject = new CPAIProject();
            cPAIProject.Attach(new IntPtr(project));
            return (int)events.OnProjectEvent((PassoloEvent)nEvent, cPAIProject);
        }
        catch (Exception ex)
        {
            return HandleException(ex, "OnProjectEvent", events);
        }
    }

    /// <summary>
    /// The project and token are attached in place without an Attached check before OnTokenEvent
    /// runs.
    /// </summary>
    internal unsafe static int PAIFN_OnTokenEvent(int nEvent, IPAIProject* project, IPAIToken* token)
    {
        Events events = null;
        CPAIToken cPAIToken = null;
        CPAIProject cPAIProject = null;
        cPAIToken = null;
        cPAIProject = null;
        events = AddInManager.RequestAddInComponent<Events>(AddInIndex);
        if (events == null)
        {
            return 1;
        }
        try
        {
            cPAIProject = new CPAIProject();
            cPAIProject.Attach(new IntPtr(project));
            cPAIToken = new CPAIToken();
            cPAIToken.Attach(new IntPtr(token));
            return (int)events.OnTokenEvent((PassoloEvent)nEvent, cPAIProject, cPAIToken);
        }
        catch (Exception ex)
        {
            return HandleException(ex, "OnTokenEvent", events);
        }
    }

    /// <summary>
    /// Replaces the target of the handle that InitCustomControlsRoot allocated. The object then
    /// stays reachable through that handle until FreeCustomControlsRoot.
    /// </summary>
    [DebuggerStepThrough]
    internal unsafe static CustomControlsRoot* SetCustomControls(CustomControlsRoot* _this, IPAINetCustomControls value)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(int*)_this);
        handle.Target = value;
        return _this;
    }

    /// <summary>
    /// Same as SetCustomControls, for the editor root's 4-byte slot.
    /// </summary>
    [DebuggerStepThrough]
    internal unsafe static CustomEditorRoot* SetCustomEditor(CustomEditorRoot* _this, IPAINetCustomEditor value)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(int*)_this);
        handle.Target = value;
        return _this;
    }

    [DebuggerStepThrough]
    internal unsafe static ExtProjectRoot* SetExtProject(ExtProjectRoot* _this, IPAINetExtProject value)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(int*)_this);
        handle.Target = value;
        return _this;
    }

    [DebuggerStepThrough]
    internal unsafe static SpellCheckRoot* SetSpellCheck(SpellCheckRoot* _this, IPAINetSpellCheck value)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(int*)_this);
        handle.Target = value;
        return _this;
    }

    [DebuggerStepThrough]
    internal unsafe static ExportWriterRoot* SetExportWriter(ExportWriterRoot* _this, IPAINetExportWriter value)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(int*)_this);
        handle.Target = value;
        return _this;
    }

    [DebuggerStepThrough]
    internal unsafe static SegmenterRoot* SetSegmenter(SegmenterRoot* _this, IPAINetSegmenter value)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(int*)_this);
        handle.Target = value;
        return _this;
    }

    [DebuggerStepThrough]
    internal unsafe static StandardResourceInfoRoot* SetStandardResourceInfo(StandardResourceInfoRoot* _this, IPAINetStandardResourceInfo value)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(int*)_this);
        handle.Target = value;
        return _this;
    }

    /// <summary>
    /// Uses the IntPtr-sized slot of the glossary root, matching InitGlossaryTranslatorRoot and
    /// GetGlossaryTranslator.
    /// </summary>
    [DebuggerStepThrough]
    internal unsafe static GlossaryTranslatorRoot* SetGlossaryTranslator(GlossaryTranslatorRoot* _this, IPAINetGlossaryTranslator value)
    {
        GCHandle handle = (GCHandle)(*(IntPtr*)_this);
        handle.Target = value;
        return _this;
    }

    /// <summary>
    /// Returns the first pointer-sized field. Only for string-constructed values is this a real
    /// character pointer. For id-constructed values it is the small id itself.
    /// </summary>
    internal unsafe static char* UnmanagedString_GetPointer(CUnmanagedString* _this)
    {
        return *(char**)_this;
    }

    /// <summary>
    /// Writes the signed value through an unsigned pointer, so -1 is stored as 0xFFFFFFFF.
    /// </summary>
    internal unsafe static void WriteInt32Value(uint* val, int data)
    {
        Marshal.WriteInt32(new IntPtr(val), data);
    }

    /// <summary>
    /// Convert.ToInt16 of a short returns it unchanged, so the 16 bits are written as given.
    /// </summary>
    internal unsafe static void WriteInt16Value(ushort* val, short data)
    {
        Marshal.WriteInt16(new IntPtr(val), Convert.ToInt16(data));
    }

    /// <summary>
    /// A null string gives a null pointer. Other strings are copied into HGlobal memory that must
    /// be released with FreeUnicodeString.
    /// </summary>
    internal unsafe static char* AllocUnicodeString(string data)
    {
        return (data == null) ? null : ((char*)Marshal.StringToHGlobalUni(data).ToPointer());
    }

    /// <summary>
    /// Null is ignored. Any other pointer must have come from AllocUnicodeString.
    /// </summary>
    internal unsafe static void FreeUnicodeString(char* data)
    {
        if (data != null)
        {
            Marshal.FreeHGlobal(new IntPtr(data));
        }
    }

    /// <summary>
    /// The 16-bit value is sign-extended, so 0xFFFF reads back as -1 and any value above 0x7FFF
    /// comes back negative.
    /// </summary>
    internal unsafe static int ReadInt16Value(ushort* data)
    {
        return Marshal.ReadInt16(new IntPtr(data));
    }

    /// <summary>
    /// The boxed value must unbox to int. A boxed long, for example, throws InvalidCastException.
    /// </summary>
    internal static int ValueTypeToInt(ValueType val)
    {
        return (int)val;
    }

    /// <summary>
    /// Writes a VARIANT into memory the caller owns. The caller must release its contents, for
    /// example with VariantClear, once done.
    /// </summary>
    internal unsafe static void ObjectToVariant(object obj, tagVARIANT* variant)
    {
        IntPtr variantPtr = new IntPtr(variant);
        Marshal.GetNativeVariantForObject(obj, variantPtr);
        variant = (tagVARIANT*)variantPtr.ToPointer();
    }

    /// <summary>
    /// Copies size bytes into a new array. A size of 0 gives an empty array, and a negative size
    /// throws OverflowException.
    /// </summary>
    internal unsafe static byte[] CopyToByteArray(void* source, int size)
    {
        byte[] bytes = null;
        bytes = new byte[size];
        Marshal.Copy(new IntPtr(source), bytes, 0, size);
        return bytes;
    }

    /// <summary>
    /// Builds a managed object from the VARIANT's current contents and leaves the native VARIANT as
    /// it was.
    /// </summary>
    internal unsafe static object VariantToObject(tagVARIANT* variant)
    {
        return Marshal.GetObjectForNativeVariant(new IntPtr(variant));
    }

    /// <summary>
    /// dest must have room for source.Length bytes, since the whole array is copied.
    /// </summary>
    internal unsafe static void CopyFromByteArray(byte[] source, void* dest)
    {
        Marshal.Copy(source, 0, new IntPtr(dest), source.Length);
    }

    /// <summary>
    /// Swaps the argument order for CopyTerminatedString. maxelements counts characters, not bytes.
    /// </summary>
    internal unsafe static void CopyStringToBuffer(string source, char* dest, int maxelements)
    {
        CopyTerminatedString(dest, source, maxelements);
    }

    /// <summary>
    /// Returns a BSTR that the receiver releases with SysFreeString.
    /// </summary>
    internal unsafe static char* AllocBstr(string data)
    {
        return (char*)Marshal.StringToBSTR(data).ToPointer();
    }

    /// <summary>
    /// Only the low 16 bits are kept and the high word is zero. For example, 70000 is stored as
    /// 4464, and UnmanagedString_Destruct will not try to free it.
    /// </summary>
    internal unsafe static CUnmanagedString* UnmanagedString_Construct(CUnmanagedString* _this, int value)
    {
        *(int*)_this = (ushort)value;
        return _this;
    }

    /// <summary>
    /// A null string stores 0. Any other string stores a pointer to an HGlobal copy.
    /// </summary>
    internal unsafe static CUnmanagedString* UnmanagedString_Construct(CUnmanagedString* _this, string managedstring)
    {
        if (managedstring == null)
        {
            *(int*)_this = 0;
            return _this;
        }
        *(char**)_this = AllocUnicodeString(managedstring);
        return _this;
    }

    /// <summary>
    /// A boxed int is stored as a 16-bit id. Any other non-null value is cast to string, so a boxed
    /// short, for example, throws InvalidCastException.
    /// </summary>
    internal unsafe static CUnmanagedString* UnmanagedString_Construct(CUnmanagedString* _this, object value)
    {
        if (value == null)
        {
            *(int*)_this = 0;
        }
        else if (value.GetType().Equals(typeof(int)))
        {
            *(int*)_this = (ushort)(int)value;
        }
        else
        {
            *(char**)_this = AllocUnicodeString((string)value);
        }
        return _this;
    }

    /// <summary>
    /// Treats the value as a pointer only when its high 16 bits are nonzero. An id such as
    /// 0x0000002A is left alone, while a pointer such as 0x00A31F40 has high word 0x00A3 and is
    /// freed.
    /// </summary>
    internal unsafe static void UnmanagedString_Destruct(CUnmanagedString* _this)
    {
        if (((*(uint*)_this >> 16) & 0xFFFFu) != 0)
        {
            FreeUnicodeString(*(char**)_this);
        }
    }
}
