using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

// The native classes of the index module. Module1 reads their fields by byte offset. Pointer
// fields take 8-byte slots, so the same offsets hold in 32-bit and 64-bit processes.

namespace NativeStd
{
    /// <summary>
    /// File stream. +0 holds the GCHandle of the open FileStream, or zero.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 144)]
    [NativeCppClass]
    internal struct co
    {
    }
}

/// <summary>
/// File stream at +0, state code at +144.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 148)]
[NativeCppClass]
internal struct PTMFile
{
}

/// <summary>
/// +0 count of entries (documents are numbered from 1), +8 float* weights (the length of each
/// document's trigram vector), +16 uint* normalized lengths, +24 uint* numbers of distinct
/// trigrams, +32 the pairs {float score, int hits} per document that a query adds into.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 40)]
[NativeCppClass]
internal struct DocumentIndex
{
}

/// <summary>
/// +0 uint* bit stream of the lists, +12 words allocated there, +16 longest list, +20 count of
/// trigram entries, +24 count of list values, +32/+36 write word and bit, +44/+48 read word and
/// bit, +52 width, +56 values left in the run, +60 bits left in the word, +64 escape width, +68
/// length of the list being read, +72 running total, +80 CompressedIndexTGramStruct* entries
/// (count+1, the last one empty).
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 88)]
[NativeCppClass]
internal struct CompressedIndex
{
}

/// <summary>
/// +0 three chars inline, +8 count of documents in the list, +12 word where the list starts.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
internal struct CompressedIndexTGramStruct
{
}

/// <summary>
/// +0 char* to three chars of a document's text, +8 document number.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
internal struct TGramStruct
{
}

/// <summary>
/// +0 count, +8 TGramStruct* sorted array.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
internal struct TGramContainer
{
}

/// <summary>
/// +0 length, +4 number of trigrams after normalization, +8 char* text.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
internal struct Document
{
}

/// <summary>
/// +0 count, +8 char** segments (each wrapped in blanks), +16 char* file name.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 24)]
[NativeCppClass]
internal struct DocumentSet
{
}

/// <summary>
/// +0 float score, +4 document number.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct CMatch
{
}

/// <summary>
/// 1025 CMatch entries, then the count at +8200.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8204)]
[NativeCppClass]
internal struct CBestMatches
{
}

/// <summary>
/// DocumentIndex at +0, CompressedIndex at +40.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 128)]
[NativeCppClass]
internal struct TranslationMemory
{
}
