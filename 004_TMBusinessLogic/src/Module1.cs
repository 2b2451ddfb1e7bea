/*
 * Pointer-level support routines for a trigram-based translation memory. They allocate and free
 * native blocks, copy UTF-16 strings, compare and weight trigrams, and read and write fields of
 * structs such as CompressedIndex, DocumentIndex, Document and CBestMatches at fixed byte offsets.
 * Index data flows from CalcS_Max, which turns sorted offsets into gaps, to
 * AddIndicesToCompressedIndex, which packs the gaps in runs that each start with a 3-bit selector.
 * DecodeNextIndex reverses this by reading the selectors and summing the gaps back into absolute
 * values. Blocks from AllocateArray, _wcsdup and the string converters all come from the HGlobal
 * heap and are released with delete.
 */
#pragma warning disable 109

using System;
using System.Diagnostics.Contracts;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Security;
using System.Security.Permissions;
using Microsoft.VisualC;

using std = global::NativeStd;

internal unsafe partial class Module1
{
    /// <summary>
    /// Frees with Marshal.FreeHGlobal, so it only fits blocks that came from AllocHGlobal, such as
    /// those from AllocateArray, _wcsdup and the StringToW* converters.
    /// </summary>
    public static void delete(void* pointer)
    {
        Marshal.FreeHGlobal((IntPtr)pointer);
    }

    /// <summary>
    /// Returns a zero-filled block that delete frees.
    /// </summary>
    public static void* AllocateArray(uint size)
    {
        // AllocHGlobal does not clear memory, so the loop below zeroes every byte. With size 0 the
        // loop does nothing.
        byte* block = (byte*)Marshal.AllocHGlobal((IntPtr)(long)size);
        for (uint i = 0; i < size; i++)
        {
            block[i] = 0;
        }

        return block;
    }

    /// <summary>
    /// The count is in bytes, not chars, and overlapping ranges are allowed.
    /// </summary>
    [DllImport("msvcrt.dll", EntryPoint = "memmove", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void* memmove(void* destination, void* source, uint count);

    // wcslen and _wcsdup count 2-byte chars; a C library on Linux has a 4-byte wchar_t.
    public static uint wcslen(char* text)
    {
        uint length = 0;
        // Scans to the first zero UTF-16 unit and does not count the terminator, so "abc" gives 3.
        while (text[length] != '\0')
        {
            length++;
        }

        return length;
    }

    public static char* _wcsdup(char* text)
    {
        // The byte size includes the terminator: "abc" gives (3+1)*2 = 8 bytes, so the copy is
        // already terminated after the move.
        uint size = (wcslen(text) + 1) * 2;
        char* copy = (char*)AllocateArray(size);
        memmove(copy, text, size);
        return copy;
    }

    /// <summary>
    /// The stream holds a GCHandle of its FileStream at offset 0, or zero while no file is open.
    /// mode is the most-derived flag of the native constructor.
    /// </summary>
    public static std.co* ConstructFileStream(std.co* stream, int mode)
    {
        *(IntPtr*)stream = IntPtr.Zero;
        return stream;
    }

    public static bool IsFileStreamOpen(std.co* stream)
    {
        return *(IntPtr*)stream != IntPtr.Zero;
    }

    public static void CloseFileStream(std.co* stream)
    {
        // The slot must hold a handle here, which ClosePtmFile checks first. The stream is closed
        // before the handle is freed, and zeroing the slot afterwards makes IsFileStreamOpen
        // report closed.
        GCHandle handle = GCHandle.FromIntPtr(*(IntPtr*)stream);
        ((System.IO.Stream)handle.Target).Close();
        handle.Free();
        *(IntPtr*)stream = IntPtr.Zero;
    }

    /// <summary>
    /// The float helpers further down widen their argument to double, call these msvcrt functions
    /// and narrow the result.
    /// </summary>
    [DllImport("msvcrt.dll", EntryPoint = "sqrt", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern double sqrt(double value);

    [DllImport("msvcrt.dll", EntryPoint = "log", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern double log(double value);

    /// <summary>
    /// The count is the first int of the struct. InitDocumentIndex sets it to 1, and
    /// SaveDocumentIndex uses it as the number of values written per file.
    /// </summary>
    internal static int GetDocumentIndexCount(DocumentIndex* _This)
    {
        return *(int*)_This;
    }

    internal static int GetTGramContainerCount(TGramContainer* _This)
    {
        return *(int*)_This;
    }

    /// <summary>
    /// State used: +68 must be positive for decoding to go on, +56 counts values left in the
    /// current run, +52 is the current width, +64 is the escape width and +72 is the running total.
    /// </summary>
    internal static int DecodeNextIndex(CompressedIndex* _This)
    {
        int value = default;
        int selector = default;
        {
            // A non-positive value at +68 yields -1 and leaves the state untouched.
            if (*(int*)((byte*)_This + 68) <= 0)
            {
                value = -1;
                return value;
            }

            // Only an empty run reads a new 3-bit selector. After the width changes,
            // ComputeBitWidth sets how many values of that width the run holds.
            if (*(int*)((byte*)_This + 56) <= 0)
            {
                selector = (int)mmsReadBits(_This, 3);
                // Selector 7 jumps to the width stored at +64. Other selectors move the width by
                // selector-3, so 0..6 map to -3..+3; for example, width 10 with selector 5 becomes
                // 12.
                if (selector == 7)
                {
                    *(int*)((byte*)_This + 52) = *(int*)((byte*)_This + 64);
                }
                else
                {
                    *(int*)((byte*)_This + 52) = (*(int*)((byte*)_This + 52) + (selector - 3));
                }

                *(int*)((byte*)_This + 56) = (int)ComputeBitWidth(_This);
            }

            *(int*)((byte*)_This + 56) = (*(int*)((byte*)_This + 56) - 1);
            *(int*)((byte*)_This + 72) = (*(int*)((byte*)_This + 72) + (int)mmsReadBits(_This, (uint)(*(int*)((byte*)_This + 52))));
            // Each value read is a gap added to the total at +72, so the returned values are
            // absolute again: gaps 5, 3, 7 decode to 5, 8, 15.
            value = *(int*)((byte*)_This + 72);
            return value;
        }
    }

    /// <summary>
    /// Finds the index of the highest set bit by halving the search range. Both 0 and 1 give 0.
    /// </summary>
    internal static int FloorLog2(uint val)
    {
        int topBit = default;
        topBit = 0;
        // Each step keeps the upper half of every bit group and adds the group size when that half
        // has a set bit, and keeps the lower half otherwise, going from 16-bit groups down to
        // 1-bit groups. For 5, only the 2-bit step adds 2 and leaves 4, and the last step adds
        // nothing, giving 2.
        if ((val & 4294901760U) != 0)
        {
            val = (val & 4294901760U);
            topBit = (topBit + 16);
        }
        else
        {
            val = (val & 65535U);
        }

        if ((val & 4278255360U) != 0)
        {
            val = (val & 4278255360U);
            topBit = (topBit + 8);
        }
        else
        {
            val = (val & 16711935U);
        }

        if ((val & 4042322160U) != 0)
        {
            val = (val & 4042322160U);
            topBit = (topBit + 4);
        }
        else
        {
            val = (val & 252645135U);
        }

        if ((val & 3435973836U) != 0)
        {
            val = (val & 3435973836U);
            topBit = (topBit + 2);
        }
        else
        {
            val = (val & 858993459U);
        }

        if ((val & 2863311530U) != 0)
        {
            topBit = (topBit + 1);
        }

        return topBit;
    }

    /// <summary>
    /// Compares the three UTF-16 units in order and returns the difference of the first pair that
    /// differs. The sign therefore orders trigrams by code unit, and 0 means all three match.
    /// </summary>
    internal static int CompareTriGram(char* tg1, char* tg2)
    {
        int value = default;
        {
            if (*(ushort*)tg1 != *(ushort*)tg2)
            {
                value = (*(ushort*)tg1 - *(ushort*)tg2);
            }
            else
            {
                if (*(ushort*)((byte*)tg1 + 2) != *(ushort*)((byte*)tg2 + 2))
                {
                    value = (*(ushort*)((byte*)tg1 + 2) - *(ushort*)((byte*)tg2 + 2));
                }
                else
                {
                    if (*(ushort*)((byte*)tg1 + 4) != *(ushort*)((byte*)tg2 + 4))
                    {
                        value = (*(ushort*)((byte*)tg1 + 4) - *(ushort*)((byte*)tg2 + 4));
                    }
                    else
                    {
                        value = 0;
                    }
                }
            }

            return value;
        }
    }

    /// <summary>
    /// Copies exactly three code units and writes no terminator.
    /// </summary>
    internal static void SetTrigGramData(char* tg1, char* tg2)
    {
        {
            *(ushort*)tg1 = *(ushort*)tg2;
            *(ushort*)((byte*)tg1 + 2) = *(ushort*)((byte*)tg2 + 2);
            *(ushort*)((byte*)tg1 + 4) = *(ushort*)((byte*)tg2 + 4);
        }
    }

    /// <summary>
    /// CompressedIndexTGramStruct holds its three chars inline at offset 0, while TGramStruct holds
    /// a pointer to them at offset 0, so the mixed comparators below dereference only the
    /// TGramStruct side.
    /// </summary>
    internal static int CompareCompressedTGrams(CompressedIndexTGramStruct* t1, CompressedIndexTGramStruct* t2)
    {
        return CompareTriGram((char*)t1, (char*)t2);
    }

    internal static int CompareTGramToCompressed(TGramStruct* t1, CompressedIndexTGramStruct* t2)
    {
        return CompareTriGram(*(char**)t1, (char*)t2);
    }

    internal static int CompareCompressedToTGram(CompressedIndexTGramStruct* t1, TGramStruct* t2)
    {
        return CompareTriGram((char*)t1, *(char**)t2);
    }

    /// <summary>
    /// Rewrites ascending absolute offsets in place as gaps and returns the largest FloorLog2 among
    /// them. For example, [5, 8, 15] becomes [5, 3, 7] with s_max = 2, so callers lose the absolute
    /// values.
    /// </summary>
    internal static int CalcS_Max(int* offsets, int n)
    {
        int s_max = default;
        int offset_sum = default;
        int i = default;
        {
            // The first value stays absolute, and its bit length seeds s_max.
            s_max = FloorLog2((uint)(*offsets));
            offset_sum = 0;
            for (i = 1; i < n; i = (i + 1))
            {
                // offset_sum is the sum of the gaps already written, which equals the previous
                // absolute offset, so offsets[i] becomes its distance from that offset.
                offset_sum = (offset_sum + offsets[i - 1]);
                offsets[i] = (offsets[i] - offset_sum);
                s_max = (FloorLog2((uint)(offsets[i])) > s_max) ? FloorLog2((uint)(offsets[i])) : s_max;
            }

            return s_max;
        }
    }

    /// <summary>
    /// Nulling the owned buffers at 0 and +80 lets DisposeCompressedIndex free only what was
    /// allocated. The counters at +12 through +24 start at zero.
    /// </summary>
    internal static CompressedIndex* InitCompressedIndex(CompressedIndex* _This)
    {
        *(void**)_This = null;
        *(void**)((byte*)_This + 80) = null;
        *(int*)((byte*)_This + 16) = 0;
        *(int*)((byte*)_This + 20) = 0;
        *(int*)((byte*)_This + 24) = 0;
        *(int*)((byte*)_This + 12) = 0;
        return _This;
    }

    internal static void DisposeCompressedIndex(CompressedIndex* _This)
    {
        if (*(void**)_This != null)
        {
            delete(*(void**)_This);
        }

        if (*(void**)((byte*)_This + 80) != null)
        {
            delete(*(void**)((byte*)_This + 80));
        }
    }

    internal static void ResetBitCounters(CompressedIndex* _This)
    {
        *(int*)((byte*)_This + 32) = 0;
        *(int*)((byte*)_This + 36) = 0;
    }

    /// <summary>
    /// When the counter at +36 is positive, it is cleared and the counter at +32 advances by one,
    /// so a partly used unit is counted as a whole one.
    /// </summary>
    internal static void FlushBitCounter(CompressedIndex* _This)
    {
        if (*(int*)((byte*)_This + 36) > 0)
        {
            *(int*)((byte*)_This + 36) = 0;
            *(int*)((byte*)_This + 32) = (*(int*)((byte*)_This + 32) + 1);
        }
    }

    /// <summary>
    /// Starting state: width 10 at +52, an empty run at +56 and 32 at +60. These match the starting
    /// width and s_avail in AddIndicesToCompressedIndex.
    /// </summary>
    internal static void ResetCompressedIndexState(CompressedIndex* _This)
    {
        *(int*)((byte*)_This + 48) = 0;
        *(int*)((byte*)_This + 44) = 0;
        *(int*)((byte*)_This + 52) = 10;
        *(int*)((byte*)_This + 56) = 0;
        *(int*)((byte*)_This + 60) = 32;
    }

    /// <summary>
    /// Like ResetCompressedIndexState, but it first advances +44 when +48 is positive. It also
    /// clears the running total at +72, so decoding a new block sums gaps from zero.
    /// </summary>
    internal static void ResetCompressedIndexBlock(CompressedIndex* _This)
    {
        if (*(int*)((byte*)_This + 48) > 0)
        {
            *(int*)((byte*)_This + 44) = (*(int*)((byte*)_This + 44) + 1);
        }

        *(int*)((byte*)_This + 48) = 0;
        *(int*)((byte*)_This + 52) = 10;
        *(int*)((byte*)_This + 56) = 0;
        *(int*)((byte*)_This + 60) = 32;
        *(int*)((byte*)_This + 72) = 0;
    }

    /// <summary>
    /// Comparator adapter in which p1 is a TGramStruct key and p2 is a CompressedIndexTGramStruct
    /// element.
    /// </summary>
    internal static int CompareTGramPointers(void* p1, void* p2)
    {
        return CompareTGramToCompressed((TGramStruct*)p1, (CompressedIndexTGramStruct*)p2);
    }

    /// <summary>
    /// Counts the values of the current width that fit in the bits at +60, first adding a 32-bit
    /// word when fewer bits than one value remain. For example, 32 bits at width 12 give 2.
    /// </summary>
    internal static uint ComputeBitWidth(CompressedIndex* _This)
    {
        {
            if (*(int*)((byte*)_This + 60) < *(int*)((byte*)_This + 52))
            {
                *(int*)((byte*)_This + 60) = (*(int*)((byte*)_This + 60) + 32);
            }

            return (uint)(*(int*)((byte*)_This + 60) / *(int*)((byte*)_This + 52));
        }
    }

    /// <summary>
    /// Writes a 5-bit header, then runs that each start with a 3-bit selector followed by gaps of
    /// one width. The offsets array is turned into gaps in place by CalcS_Max.
    /// </summary>
    internal static void AddIndicesToCompressedIndex(CompressedIndex* _This, int* offsets, int newnindices)
    {
        int s_max = default;
        int width = default;
        int s = default;
        int i = default;
        int j = default;
        int s_low = default;
        int s_first = default;
        int run_end = default;
        int s_safe = default;
        int i_max = default;
        int selector = default;
        int s_avail = default;
        bool found = default;
        {
            //
            // Assume 32 different values of S, so that our selector value is only 5 bits.
            //
            s_max = CalcS_Max(offsets, newnindices); // maximum size in bits of the numbers to be encoded
            // FloorLog2 gives 0 for both 0 and 1, so s_max is forced to 1 and the header stores 2.
            if (s_max == 0)
            {
                s_max = 1;
            }

            width = 10; // start nselector off at 10, highest possible nselector

            s_avail = 32;

            // +16 keeps the largest batch size seen, and +24 keeps the total number of indices
            // added.
            if (newnindices > *(int*)((byte*)_This + 16))
            {
                *(int*)((byte*)_This + 16) = newnindices;
            }

            *(int*)((byte*)_This + 24) = (*(int*)((byte*)_This + 24) + newnindices);

            // s_avail tracks the bits left in the current 32-bit word. The header and the first
            // selector leave 32-5-3 = 24.
            mmsWriteBits(_This, (uint)(s_max + 1), 5);
            s_avail = (s_avail - 5);
            for (i = 0; i < newnindices;)
            {
                // In effect s_first becomes max(1, width-3). With width 10, the widths 7..13 are
                // tried, and they map to selectors 0..6.
                s_low = ((s_max - 3) < (width - 3)) ? (s_max - 3) : (width - 3);
                if (s_low < 1)
                {
                    s_low = 1;
                }

                s_first = (s_low);
                if ((s_first - width) < -3)
                {
                    s_first = (width - 3);
                }

                // Reserves this run's 3 selector bits before the run is sized.
                s_avail = (s_avail - 3);
                found = false;
                // The selector can only move the width from -3 to +3 around the previous one, so
                // seven widths starting at s_first are tried, smallest first.
                for (s = s_first; s <= (s_first + 6); s = (s + 1))
                {
                    // When fewer than s bits remain, the run starts in the next word, so 32 more
                    // bits are counted.
                    if (s_avail < s)
                    {
                        s_avail = (s_avail + 32);
                    }

                    // s_safe values fit in the remaining bits, and run_end stops at the end of the
                    // input.
                    s_safe = (s_avail / s);
                    i_max = 0;
                    if ((i + s_safe) < newnindices)
                    {
                        run_end = (i + s_safe);
                    }
                    else
                    {
                        run_end = (newnindices);
                    }

                    for (j = i; j < run_end; j = (j + 1))
                    {
                        if ((offsets[j]) > i_max)
                        {
                            i_max = offsets[j];
                        }
                    }

                    // In C#, 2 << s - 1 parses as 2 << (s - 1), which is 2^s, so s = 7 accepts
                    // gaps up to 127.
                    if (i_max < (2 << s - 1))
                    {
                        found = true;
                        break;
                    }
                }

                // If no width near the previous one fits the run, the full width s_max+1 is used.
                if (!found)
                {
                    s = (s_max + 1);
                    if (s_avail < s)
                    {
                        s_avail = (s_avail + 32);
                    }
                }

                // For example, width 10 and s 7 give selector 0. Any value above 6, including the
                // fallback, is written as 7 with width s_max+1.
                selector = s - width + 3;

                if (selector > 6)
                {
                    selector = 7;
                    s = (s_max + 1);
                }

                mmsWriteBits(_This, (uint)selector, 3);

                width = s;
                // Fills the word at the chosen width. From 24 bits at width 7, three gaps use 21
                // bits and leave 3, and the next pass starts a new run with a fresh selector.
                while (s_avail >= width && i < newnindices)
                {
                    mmsWriteBits(_This, (uint)(offsets[i]), (uint)width);
                    i = (i + 1);
                    s_avail = s_avail - width;
                }
            }
        }
    }

    /// <summary>
    /// Sorts by the int at +4 in descending order: with values 9 and 4, p1 = 9 gives -5, so 9 comes
    /// first.
    /// </summary>
    internal static int compareTGRamWeightedPointers(void* p1, void* p2)
    {
        return *(int*)((byte*)p2 + 4) - *(int*)((byte*)p1 + 4);
    }

    /// <summary>
    /// Reads CIndex.bin and then CTGStruct.bin from the directory joined with a backslash, and
    /// returns false at the first failed read, so the second file is not read.
    /// </summary>
    internal static bool LoadCompressedIndexFiles(CompressedIndex* _This, string filePath)
    {
        bool value = default;
        string indexpath = default;
        {
            indexpath = filePath + "\\CIndex.bin";
            if (!readCompressedIndex(_This, indexpath))
            {
                value = false;
                return value;
            }

            indexpath = filePath + "\\CTGStruct.bin";
            if (!readCompressedTGramStruct(_This, indexpath))
            {
                value = false;
                return value;
            }

            value = true;
            return value;
        }
    }

    /// <summary>
    /// Calls writeCompressedIndex and then writeCompressedTGramStruct for the same two file names
    /// that LoadCompressedIndexFiles reads, and returns false at the first failure.
    /// </summary>
    internal static bool ReadCompressedIndexFiles(CompressedIndex* _This, string filePath)
    {
        bool value = default;
        string indexpath = default;
        {
            indexpath = filePath + "\\CIndex.bin";
            if (!writeCompressedIndex(_This, indexpath))
            {
                value = false;
                return value;
            }

            indexpath = filePath + "\\CTGStruct.bin";
            if (!writeCompressedTGramStruct(_This, indexpath))
            {
                value = false;
                return value;
            }

            value = true;
            return value;
        }
    }

    /// <summary>
    /// Layout used here: the length at 0, normval at +4, and the owned query copy at +8.
    /// </summary>
    internal static Document* InitDocument(Document* _This)
    {
        *(char**)((byte*)_This + 8) = null;
        return _This;
    }

    internal static void DisposeDocument(Document* _This)
    {
        if (*(char**)((byte*)_This + 8) != null)
        {
            delete(*(char**)((byte*)_This + 8));
        }
    }

    /// <summary>
    /// Frees any earlier copy so the Document owns a single string, and returns the length in
    /// UTF-16 units.
    /// </summary>
    internal static int SetDocumentQuery(Document* _This, char* querystring)
    {
        int value = default;
        {
            if (*(char**)((byte*)_This + 8) != null)
            {
                delete(*(char**)((byte*)_This + 8));
            }

            *(char**)((byte*)_This + 8) = _wcsdup(querystring);
            *(int*)_This = (int)wcslen(querystring); // nlen

            value = *(int*)_This;

            return value;
        }
    }

    /// <summary>
    /// Needs SetDocumentQuery first, because it passes the stored string and its length.
    /// </summary>
    internal static void NormalizeDocument(Document* _This, uint* documentlengths)
    {
        *(int*)((byte*)_This + 4) = TMBusinessLogic.Normalization.NormalizeSegment(*(char**)((byte*)_This + 8), *(int*)_This, documentlengths); // normval
    }

    internal static int GetDocumentLength(Document* _This)
    {
        return *(int*)_This; // nlen
    }

    /// <summary>
    /// The count starts at 1, not 0, and the four owned arrays at +8, +16, +24 and +32 start as
    /// null.
    /// </summary>
    internal static DocumentIndex* InitDocumentIndex(DocumentIndex* _This)
    {
        *(void**)((byte*)_This + 8) = null;
        *(void**)((byte*)_This + 16) = null;
        *(void**)((byte*)_This + 24) = null;
        *(int*)_This = 1;
        *(void**)((byte*)_This + 32) = null;
        return _This;
    }

    /// <summary>
    /// Each pointer is nulled after it is freed, so a second call frees nothing.
    /// </summary>
    internal static void DisposeDocumentIndex(DocumentIndex* _This)
    {
        if (*(void**)((byte*)_This + 8) != null)
        {
            delete(*(void**)((byte*)_This + 8));
            *(void**)((byte*)_This + 8) = null;
        }

        if (*(void**)((byte*)_This + 16) != null)
        {
            delete(*(void**)((byte*)_This + 16));
            *(void**)((byte*)_This + 16) = null;
        }

        if (*(void**)((byte*)_This + 24) != null)
        {
            delete(*(void**)((byte*)_This + 24));
            *(void**)((byte*)_This + 24) = null;
        }

        if (*(void**)((byte*)_This + 32) != null)
        {
            delete(*(void**)((byte*)_This + 32));
            *(void**)((byte*)_This + 32) = null;
        }
    }

    /// <summary>
    /// Fills the arrays at +16 and +24 from DocLength.bin and NumTGram.bin, then reads Weights.bin.
    /// It returns false at the first failure and skips the files after it.
    /// </summary>
    internal static bool LoadDocumentIndex(DocumentIndex* _This, string filePath)
    {
        bool value = default;
        string indexpath = default;
        {
            indexpath = filePath + "\\DocLength.bin";
            if (!readDocumentIndexInt32FromFile(_This, indexpath, (uint**)((byte*)_This + 16)))
            {
                value = false;
                return value;
            }

            indexpath = filePath + "\\NumTGram.bin";
            if (!readDocumentIndexInt32FromFile(_This, indexpath, (uint**)((byte*)_This + 24)))
            {
                value = false;
                return value;
            }

            indexpath = filePath + "\\Weights.bin";
            if (!readDocumentIndexUint32FromFile(_This, indexpath))
            {
                value = false;
                return value;
            }

            value = true;
            return value;
        }
    }

    /// <summary>
    /// The two integer files are written with the count at offset 0 as their length, then the
    /// weights file is written.
    /// </summary>
    internal static bool SaveDocumentIndex(DocumentIndex* _This, string filePath)
    {
        bool value = default;
        string indexpath = default;
        {
            indexpath = filePath + "\\DocLength.bin";
            if (!writeDocumentIndexInt32ToFile(_This, indexpath, *(uint**)((byte*)_This + 16), *(int*)_This))
            {
                value = false;
                return value;
            }

            indexpath = filePath + "\\NumTGram.bin";
            if (!writeDocumentIndexInt32ToFile(_This, indexpath, *(uint**)((byte*)_This + 24), *(int*)_This))
            {
                value = false;
                return value;
            }

            indexpath = filePath + "\\Weights.bin";
            if (!writeDocumentIndexWeightsToFile(_This, indexpath))
            {
                value = false;
                return value;
            }

            value = true;
            return value;
        }
    }

    /// <summary>
    /// The struct keeps its own copy of the file name at +16 before readDocumentSet runs, and that
    /// call's result is returned.
    /// </summary>
    internal static bool InitDocumentSet(DocumentSet* _This, char* filename)
    {
        {
            *(char**)((byte*)_This + 16) = _wcsdup(filename);
            {
                return readDocumentSet(_This);
            }
        }
    }

    /// <summary>
    /// The file-stream slot sits at offset 0 of PTMFile, so the same pointer is passed as the
    /// stream. A zero slot means no file is open.
    /// </summary>
    internal static PTMFile* InitPtmFile(PTMFile* _This)
    {
        ConstructFileStream((std.co*)_This, 1);
        return _This;
    }

    /// <summary>
    /// The state int at +144 is 1 for ready and 2 for closed; any other value is neither.
    /// </summary>
    internal static bool HasPtmStateReady(PTMFile* _This)
    {
        bool value = default;
        {
            if (*(int*)((byte*)_This + 144) != 1)
            {
                value = false;
                return value;
            }

            value = true;
            return value;
        }
    }

    internal static bool HasPtmStateClosed(PTMFile* _This)
    {
        bool value = default;
        {
            if (*(int*)((byte*)_This + 144) != 2)
            {
                value = false;
                return value;
            }

            value = true;
            return value;
        }
    }

    /// <summary>
    /// The check keeps CloseFileStream from reading a zero slot, and because closing zeroes the
    /// slot, a repeated call does nothing.
    /// </summary>
    internal static void ClosePtmFile(PTMFile* _This)
    {
        if (IsFileStreamOpen((std.co*)_This))
        {
            CloseFileStream((std.co*)_This);
        }
    }

    internal static int GetDocumentWeight(Document* _This)
    {
        return *(int*)((byte*)_This + 4); // normval
    }

    internal static float NaturalLogFloat(float _X) => (float)log((double)_X);

    internal static float SquareRootFloat(float _X) => (float)sqrt((double)_X);

    internal static float NaturalLogSingle(float _X) => NaturalLogFloat(_X);

    internal static float SquareRootSingle(float _X) => SquareRootFloat(_X);

    /// <summary>
    /// The trigrams must be sorted with a 16-byte stride. Each run of equal entries adds (1 + ln
    /// tf)^2, so [a, a, b] gives (1 + ln 2)^2 + 1 ≈ 3.87 and a result of about 1.97.
    /// </summary>
    internal static float ComputeTGramVectorLength(TGramContainer* _This, TGramStruct* tgrams, int n)
    {
        int i = default;
        float sum = 0.0f;
        int cursor = 0;
        {
            for (i = 1; i < n; i = (i + 1))
            {
                if (TGramCompare2((TGramStruct*)((byte*)tgrams + (i - 1) * 16), (TGramStruct*)((byte*)tgrams + i * 16)) != 0)
                {
                    sum = (float)(sum + (1.0 + NaturalLogSingle(i - cursor)) * (1.0 + NaturalLogSingle(i - cursor)));
                    cursor = i;
                }
            }

            // After the loop, i is n when n is at least 1, so this adds the last run. With n of 0
            // or 1, i is 1 and a single term of 1 gives 1.
            sum = (float)(sum + (1.0 + NaturalLogSingle(i - cursor)) * (1.0 + NaturalLogSingle(i - cursor)));
            return SquareRootSingle(sum);
        }
    }

    /// <summary>
    /// Each run weight is tf * ln(tmdoccount / df + 1). The division is unsigned integer division,
    /// and df is the int at +8 of the entry that lowerCompressedIndexTGramArray finds for the run's
    /// trigram.
    /// </summary>
    internal static float ComputeTfIdfNorm(TGramContainer* _This, TGramStruct* tgrams, int n, int tmdoccount, CompressedIndex* ci)
    {
        float value = default;
        int i = default;
        float sum = 0.0f;
        int cursor = 0;
        float weight = 0.0f;
        {
            // Returning 1 for an empty input keeps callers that divide by the norm free of NaN.
            if (n == 0)
            {
                value = 1.0f; // fix NaN from divide by zero
                return value;
            }

            for (i = 1; i < n; i = (i + 1))
            {
                if (TGramCompare2((TGramStruct*)((byte*)tgrams + (i - 1) * 16), (TGramStruct*)((byte*)tgrams + i * 16)) != 0)
                {
                    // Example: tf 2, 100 documents and df 30 give 100/30 = 3, then ln 4 ≈ 1.386
                    // and a weight of about 2.77.
                    if ((uint)(*(int*)((byte*)lowerCompressedIndexTGramArray(ci, (TGramStruct*)((byte*)tgrams + (i - 1) * 16)) + 8)) > 0u)
                    {
                        weight = (float)((double)(float)(i - cursor) * (double)NaturalLogSingle((float)((uint)tmdoccount / (uint)(*(int*)((byte*)lowerCompressedIndexTGramArray(ci, (TGramStruct*)((byte*)tgrams + (i - 1) * 16)) + 8)) + 1u)));
                    }

                    sum = (float)(sum + (double)weight * (double)weight);
                    cursor = i;
                }
            }

            // Adds the weight of the last run, which the loop does not reach.
            if ((uint)(*(int*)((byte*)lowerCompressedIndexTGramArray(ci, (TGramStruct*)((byte*)tgrams + (i - 1) * 16)) + 8)) > 0u)
            {
                weight = (float)((double)(float)(i - cursor) * (double)NaturalLogSingle((float)((uint)tmdoccount / (uint)(*(int*)((byte*)lowerCompressedIndexTGramArray(ci, (TGramStruct*)((byte*)tgrams + (i - 1) * 16)) + 8)) + 1u)));
            }

            sum = (float)(sum + (double)weight * (double)weight);
            if (sum == 0.0)
            {
                sum = 1.0f; // fix NaN from divide by zero
            }

            value = SquareRootSingle(sum);
            return value;
        }
    }

    /// <summary>
    /// Sorts by the int at +4 in ascending order, the reverse of compareTGRamWeightedPointers.
    /// </summary>
    internal static int TGramFrequencyCompare(void* p1, void* p2)
    {
        return *(int*)((byte*)p1 + 4) - *(int*)((byte*)p2 + 4);
    }

    internal static TGramContainer* InitTGramContainer(TGramContainer* _This)
    {
        *(void**)((byte*)_This + 8) = null;
        return _This;
    }

    internal static void DisposeTGramContainer(TGramContainer* _This)
    {
        delete(*(void**)((byte*)_This + 8));
    }

    /// <summary>
    /// Builds the string from exactly three chars read through the pointer at offset 0, so no
    /// terminator is needed.
    /// </summary>
    internal static string TGramToString(TGramStruct* _This)
    {
        return new string(*(char**)_This, 0, 3);
    }

    /// <summary>
    /// The void* overloads let these comparators be used where only untyped element pointers are
    /// available, and they forward to the typed versions.
    /// </summary>
    internal static int TGramCompare(void* p1, void* p2)
    {
        return TGramCompare((TGramStruct*)p1, (TGramStruct*)p2);
    }

    internal static int TGramCompare2(void* p1, void* p2)
    {
        return TGramCompare2((TGramStruct*)p1, (TGramStruct*)p2);
    }

    /// <summary>
    /// Bit 0 of allocatingBase decides whether the object's own block is freed after its contents
    /// are destroyed. The pointer is returned either way.
    /// </summary>
    internal static void* DisposeTranslationMemory(TranslationMemory* _This, uint allocatingBase)
    {
        DestroyTranslationMemory(_This);
        if ((allocatingBase & 1) != 0)
        {
            delete(_This);
        }

        return _This;
    }

    /// <summary>
    /// Copies length*2 bytes from a temporary HGlobal string, frees the temporary, and terminates
    /// at uString[length], so "ab" takes 6 bytes.
    /// </summary>
    internal static char* StringToWChar(string s)
    {
        char* uString = default;
        int length = default;
        int size = default;
        {
            length = s.Length;
            size = ((uint)(length + 1) <= 2147483647u) ? ((length + 1) * 2) : -1;
            uString = (char*)AllocateArray((uint)size);
            IntPtr wp = Marshal.StringToHGlobalUni(s);
            char* str = (char*)wp.ToPointer();
            memmove(uString, str, (uint)(length * 2));
            Marshal.FreeHGlobal(wp);
            uString[length] = '\0';
            return uString;
        }
    }

    /// <summary>
    /// Puts a space before and after the text: "ab" becomes " ab " plus a terminator, 5 chars in 10
    /// bytes.
    /// </summary>
    internal static char* StringToWchar(string s)
    {
        char* uString = default;
        int length = default;
        int size = default;
        {
            length = s.Length;
            size = ((uint)(length + 3) <= 2147483647u) ? ((length + 3) * 2) : -1;
            uString = (char*)AllocateArray((uint)size);
            IntPtr wp = Marshal.StringToHGlobalUni(s);
            char* str = (char*)wp.ToPointer();
            memmove(&uString[1], str, (uint)(length * 2));
            Marshal.FreeHGlobal(wp);
            uString[0] = ' ';  // blank/seperator before string
            uString[(length + 1)] = ' ';
            uString[(length + 2)] = '\0';
            return uString;
        }
    }

    internal static int GetCompressedIndexCount(CompressedIndex* _This)
    {
        return *(int*)((byte*)_This + 20); // indexcount
    }

    /// <summary>
    /// Entries are 8 bytes each, starting at 0 with a float score first. The count at +8200 starts
    /// at zero.
    /// </summary>
    internal static CBestMatches* InitBestMatches(CBestMatches* _This)
    {
        *(int*)((byte*)_This + 8200) = 0;
        return _This;
    }

    internal static void DisposeBestMatches(CBestMatches* _This)
    {
    }

    /// <summary>
    /// Comparator for sorting floats from high to low. Equal values give 0.
    /// </summary>
    internal static int CompareFloatDescending(void* elem1, void* elem2)
    {
        int value = default;
        if (*(float*)elem1 < *(float*)elem2)
        {
            value = 1;
        }
        else
        {
            if (*(float*)elem1 > *(float*)elem2)
            {
                value = -1;
            }
            else
            {
                value = 0;
            }
        }
        return value;
    }

    /// <summary>
    /// Binary search over scores kept in descending order; a key greater than or equal to the
    /// middle score moves the search left.
    /// </summary>
    internal static int FindInsertPosition(CBestMatches* _This, float key)
    {
        int mid = default;
        int low = 0;
        int high = *(int*)((byte*)_This + 8200) - 1;
        mid = (low + high) / 2;
        while (*(float*)((byte*)_This + mid * 8) != key && low <= high)
        {
            if (key >= *(float*)((byte*)_This + mid * 8))
            {
                high = mid - 1;
            }
            else
            {
                low = mid + 1;
            }

            mid = (low + high) / 2;
        }

        // Trace for scores [0.9, 0.7, 0.5] and key 0.6: mid moves 1, 2, 1 and the loop ends with
        // low 2 and high 1. Since 0.7 is not at most 0.6, it returns 2, which keeps the order
        // descending.
        if (*(float*)((byte*)_This + mid * 8) <= key)
        {
            return mid;
        }

        return mid + 1;
    }

    internal static int GetBestMatchCount(CBestMatches* _This)
    {
        return *(int*)((byte*)_This + 8200); // nCount
    }

    /// <summary>
    /// Entry pos starts at byte pos*8 from the start of the struct.
    /// </summary>
    internal static CMatch* GetBestMatch(CBestMatches* _This, int pos)
    {
        return (CMatch*)((byte*)_This + pos * 8);
    }

    /// <summary>
    /// Works like DisposeTranslationMemory: bit 0 of allocatingBase also frees the object's own
    /// block.
    /// </summary>
    internal static void* DisposeCompressedIndexPtr(CompressedIndex* _This, uint allocatingBase)
    {
        DisposeCompressedIndex(_This);
        if ((allocatingBase & 1) != 0)
        {
            delete(_This);
        }

        return _This;
    }

    /// <summary>
    /// Walks both indexes in parallel for the smaller entry count and stops at the first pair of
    /// entries whose trigrams differ. For matching entries it decodes the smaller of the two +8
    /// counts from each side, and stops at the first differing value.
    /// </summary>
    internal static void MergeTranslationMemory(TranslationMemory* _This, TranslationMemory* other)
    {
        int count = default;
        int end = default;
        int loop = default;
        int s = default;
        {
            count = GetCompressedIndexCount((CompressedIndex*)((byte*)_This + 40));
            if (count > GetCompressedIndexCount((CompressedIndex*)((byte*)other + 40)))
            {
                count = GetCompressedIndexCount((CompressedIndex*)((byte*)other + 40));
            }

            for (loop = 0; loop < count; loop = (loop + 1))
            {
                if (CompareCompressedTGrams(GetIndexArrayItem((CompressedIndex*)((byte*)_This + 40), loop), GetIndexArrayItem((CompressedIndex*)((byte*)other + 40), loop)) != 0)
                {
                    break;
                }

                end = *(int*)((byte*)GetIndexArrayItem((CompressedIndex*)((byte*)_This + 40), loop) + 8);
                if (*(int*)((byte*)GetIndexArrayItem((CompressedIndex*)((byte*)other + 40), loop) + 8) < end)
                {
                    end = *(int*)((byte*)GetIndexArrayItem((CompressedIndex*)((byte*)other + 40), loop) + 8);
                }

                for (s = 0; s < end; s = (s + 1))
                {
                    if (DecodeNextIndex((CompressedIndex*)((byte*)_This + 40)) != DecodeNextIndex((CompressedIndex*)((byte*)other + 40)))
                    {
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// The layout puts DocumentIndex at offset 0 of TranslationMemory and CompressedIndex at +40.
    /// </summary>
    internal static bool LoadTranslationMemory(TranslationMemory* _This, string filePath)
    {
        LoadDocumentIndex((DocumentIndex*)_This, filePath);
        LoadCompressedIndexFiles((CompressedIndex*)((byte*)_This + 40), filePath);
        return true;
    }

    internal static bool SaveTranslationMemory(TranslationMemory* _This, string filePath)
    {
        SaveDocumentIndex((DocumentIndex*)_This, filePath);
        // ReadCompressedIndexFiles calls the write functions, so this saves CIndex.bin and
        // CTGStruct.bin after the DocumentIndex files.
        ReadCompressedIndexFiles((CompressedIndex*)((byte*)_This + 40), filePath);
        return true;
    }
}
