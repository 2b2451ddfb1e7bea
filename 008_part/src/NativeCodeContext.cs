/*
 * Gathers native pointers, managed item lists, a lookup table and counters as shared state.
 * Dispose frees only the primary and secondary buffers and leaves every other pointer field
 * untouched.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;

internal partial class NativeCodeContext : IDisposable
{
    public unsafe BlockNode* entryBlock;

    public ArrayList firstItems;

    public ArrayList secondItems;

    public ArrayList extraItems;

    public Hashtable lookupTable;

    public unsafe NativeBuffer* primaryBuffer;

    public unsafe NativeBuffer* secondaryBuffer;

    public int Counter1;

    public int Counter2;

    public int Counter3;

    public int Counter4;

    public int Counter5;

    public int Counter6;

    public int Counter7;

    public unsafe ListNode* rootNode;

    public unsafe OutputBuffer* outputBuffer;

    public unsafe ContextHandle* contextHandle;

    public unsafe TableHandle* tableHandle;

    /// <summary>
    /// Each non-null buffer is passed to c and then to l; the pointer fields are then reset to
    /// null, so a second call frees nothing.
    /// </summary>
    private unsafe void FreeBuffers()
    {
        NativeBuffer* ptr = this.primaryBuffer;
        if (ptr != null)
        {
            NativeBuffer* ptr2 = ptr;
            Module1.c(ptr2);
            Module1.l((void*)ptr2);
            this.primaryBuffer = null;
        }
        NativeBuffer* ptr3 = this.secondaryBuffer;
        if (ptr3 != null)
        {
            NativeBuffer* ptr4 = ptr3;
            Module1.c(ptr4);
            Module1.l((void*)ptr4);
            this.secondaryBuffer = null;
        }
    }

    public unsafe void ProcessLists(ListNode* node, ListNode** result)
    {
        ListNode* listNode = node;
        ListNode** listResult = result;
        byte flag = 0;
        // firstItems is processed before secondItems, tagged 1 and 2 respectively, with the same
        // node, the same result pointer and a zero flag.
        this.ProcessList(this.firstItems, 1, listNode, listResult, flag);
        this.ProcessList(this.secondItems, 2, listNode, listResult, flag);
    }

    /// <summary>
    /// Native buffers are freed only when disposing is true, which is the value Dispose passes.
    /// </summary>
    protected virtual void ReleaseResources([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            this.FreeBuffers();
        }
    }

    public void Dispose()
    {
        this.ReleaseResources(true);
        // Finalization is suppressed once the buffers have been freed explicitly.
        GC.SuppressFinalize(this);
    }
}
