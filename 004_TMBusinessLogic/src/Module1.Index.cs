/*
 * Builds, stores and searches a trigram index over translation-memory segments, working on raw
 * memory at fixed byte offsets. BuildTranslationMemory turns each segment into a numbered
 * document, keeps per-document values and packs one list of document numbers per distinct trigram
 * into a growing word stream, with a sorted entry array pointing into it. The read and write
 * helpers move the stream, the entry array and the per-document arrays to and from files through
 * TMFile. A query is scored by ScoreDocuments, which looks up each query trigram's entry by binary
 * search and decodes its list; CollectBestMatches then filters by mode, ranks by cosine and
 * returns segment positions.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal unsafe partial class Module1
{
    /// <summary>
    /// Writes the low nbits (1 to 32) of value at the write word +32 and bit +36, lowest bit
    /// first. The stream at +0 grows first when fewer than two words are free.
    /// </summary>
    internal static void mmsWriteBits(CompressedIndex* _This, uint value, uint nbits)
    {
        // Capacity of the stream in 32-bit words.
        int words = *(int*)((byte*)_This + 12);
        // A write may touch the current word and the next one, so two words must lie within
        // capacity. With 1024 words, a write at word 1022 fits, but one at word 1023 grows the
        // stream first.
        if (*(int*)((byte*)_This + 32) + 2 > words)
        {
            // Small streams jump straight to 1024 words and larger ones double; 0 words becomes
            // 1024 and 600 becomes 1200.
            int grown = (words < 512) ? 1024 : words * 2;
            uint* bits = (uint*)AllocateArray((uint)grown * 4);
            // On the first growth there is no old stream to copy or free.
            if (*(uint**)_This != null)
            {
                memmove(bits, *(uint**)_This, (uint)words * 4);
                delete(*(uint**)_This);
            }

            *(uint**)_This = bits;
            *(int*)((byte*)_This + 12) = grown;
        }

        uint* word = *(uint**)_This + *(int*)((byte*)_This + 32);
        int bit = *(int*)((byte*)_This + 36);
        // The value is masked to nbits and shifted in 64 bits, so bits past the end of the current
        // word spill into the next. With bit 28 and nbits 8, the low 4 bits land at bits 28 to 31
        // of word[0] and the high 4 at bits 0 to 3 of word[1].
        ulong shifted = ((ulong)value & ((1UL << (int)nbits) - 1)) << bit;
        // Bits are ORed in, so earlier bits in the word are kept, and the target bits must still
        // be clear.
        word[0] |= (uint)shifted;
        word[1] |= (uint)(shifted >> 32);
        bit = bit + (int)nbits;
        // Since bit is below 32 and nbits at most 32, the sum stays below 64 and the position
        // advances by at most one word. In the example, 28 + 8 = 36 moves to the next word at bit
        // 4.
        if (bit >= 32)
        {
            *(int*)((byte*)_This + 32) = (*(int*)((byte*)_This + 32) + 1);
            bit = bit - 32;
        }

        *(int*)((byte*)_This + 36) = bit;
    }

    /// <summary>
    /// Reads nbits at the read word +44 and bit +48 in the order mmsWriteBits wrote them, and
    /// takes them from the bits left in the word at +60.
    /// </summary>
    internal static uint mmsReadBits(CompressedIndex* _This, uint nbits)
    {
        // The read mirrors the write: both words are joined into 64 bits and shifted down, so a
        // value split across a word boundary comes back whole.
        uint* word = *(uint**)_This + *(int*)((byte*)_This + 44);
        int bit = *(int*)((byte*)_This + 48);
        ulong window = (((ulong)word[1] << 32) | word[0]) >> bit;
        bit = bit + (int)nbits;
        if (bit >= 32)
        {
            *(int*)((byte*)_This + 44) = (*(int*)((byte*)_This + 44) + 1);
            bit = bit - 32;
        }

        *(int*)((byte*)_This + 48) = bit;
        *(int*)((byte*)_This + 60) = (*(int*)((byte*)_This + 60) - (int)nbits);
        // The mask keeps only nbits; a 64-bit shift makes nbits of 32 give a full 32-bit mask.
        return (uint)(window & ((1UL << (int)nbits) - 1));
    }

    internal static CompressedIndexTGramStruct* GetIndexArrayItem(CompressedIndex* _This, int pos)
    {
        // Entries are 16 bytes: the trigram at 0, the list length at +8 and the list's first word
        // at +12.
        return (CompressedIndexTGramStruct*)(*(byte**)((byte*)_This + 80) + pos * 16);
    }

    /// <summary>
    /// Positions the reader at the list of entry: its word, a reset block and the 5-bit header
    /// that AddIndicesToCompressedIndex wrote as the escape width.
    /// </summary>
    internal static void SeekCompressedIndexList(CompressedIndex* _This, CompressedIndexTGramStruct* entry)
    {
        *(int*)((byte*)_This + 44) = *(int*)((byte*)entry + 12);
        *(int*)((byte*)_This + 48) = 0;
        // The block state is reset before the header is read, so the previous list's decoding does
        // not carry over.
        ResetCompressedIndexBlock(_This);
        *(int*)((byte*)_This + 64) = (int)mmsReadBits(_This, 5);
        *(int*)((byte*)_This + 68) = *(int*)((byte*)entry + 8);
    }

    /// <summary>
    /// Binary search for the entry of the key's trigram. A trigram that is not indexed gets the
    /// empty entry after the last one, whose count is 0.
    /// </summary>
    internal static CompressedIndexTGramStruct* lowerCompressedIndexTGramArray(CompressedIndex* _This, TGramStruct* key)
    {
        // Lower-bound search: low ends at the first entry not below the key.
        int low = 0;
        int high = GetCompressedIndexCount(_This);
        int mid = default;
        while (low < high)
        {
            mid = (low + high) / 2;
            if (CompareTGramPointers(key, GetIndexArrayItem(_This, mid)) > 0)
            {
                low = mid + 1;
            }
            else
            {
                high = mid;
            }
        }

        // An entry holding exactly the key's trigram must exist at low; for entries abc, abd, abf
        // and key abe, low ends at abf, which differs, so the empty entry is returned.
        if (low < GetCompressedIndexCount(_This) && CompareTGramPointers(key, GetIndexArrayItem(_This, low)) == 0)
        {
            return GetIndexArrayItem(_This, low);
        }

        // The entry array is always allocated with one slot beyond the count, so this address
        // stays inside it.
        return GetIndexArrayItem(_This, GetCompressedIndexCount(_This));
    }

    /// <summary>
    /// Orders by the three chars, then by document number.
    /// </summary>
    internal static int TGramCompare(TGramStruct* t1, TGramStruct* t2)
    {
        // Each TGramStruct holds a pointer into the text at +0 and a document number at +8.
        int order = CompareTriGram(*(char**)t1, *(char**)t2);
        if (order == 0)
        {
            // Document numbers are small non-negative ints, so the subtraction gives their order
            // without overflow.
            order = *(int*)((byte*)t1 + 8) - *(int*)((byte*)t2 + 8);
        }

        return order;
    }

    /// <summary>
    /// Orders by the three chars only.
    /// </summary>
    internal static int TGramCompare2(TGramStruct* t1, TGramStruct* t2)
    {
        return CompareTriGram(*(char**)t1, *(char**)t2);
    }

    /// <summary>
    /// Sorts num entries of width bytes in place, as the C library's qsort (a heap sort here).
    /// </summary>
    internal static void qsort(void* _Base, uint num, uint width, delegate*<void*, void*, int> compare)
    {
        // One entry-sized scratch buffer on the stack serves every swap.
        byte* swap = stackalloc byte[(int)width];
        int n = (int)num;
        // Builds a max-heap, sifting down every parent from the last one to the root; for 5
        // entries, index 1 and then 0.
        for (int i = n / 2 - 1; i >= 0; i--)
        {
            SiftDown((byte*)_Base, i, n, width, compare, swap);
        }

        // Each pass moves the largest remaining entry to the end and shrinks the heap, leaving the
        // array ascending.
        for (int end = n - 1; end > 0; end--)
        {
            Buffer.MemoryCopy(_Base, swap, width, width);
            Buffer.MemoryCopy((byte*)_Base + end * width, _Base, width, width);
            Buffer.MemoryCopy(swap, (byte*)_Base + end * width, width, width);
            SiftDown((byte*)_Base, 0, end, width, compare, swap);
        }
    }

    private static void SiftDown(byte* _Base, int root, int n, uint width, delegate*<void*, void*, int> compare, byte* swap)
    {
        int child = default;
        while (2 * root + 1 < n)
        {
            child = 2 * root + 1;
            // Picks the larger child, so the parent swaps with the right one.
            if (child + 1 < n && compare(_Base + child * width, _Base + (child + 1) * width) < 0)
            {
                child = child + 1;
            }

            // The heap holds once the root is no smaller than its larger child.
            if (compare(_Base + root * width, _Base + child * width) >= 0)
            {
                return;
            }

            Buffer.MemoryCopy(_Base + root * width, swap, width, width);
            Buffer.MemoryCopy(_Base + child * width, _Base + root * width, width, width);
            Buffer.MemoryCopy(swap, _Base + child * width, width, width);
            root = child;
        }
    }

    /// <summary>
    /// One TGramStruct per trigram of the normalized text, with docid, sorted by TGramCompare.
    /// </summary>
    internal static void FillTGramContainer(TGramContainer* _This, Document* document, int docid)
    {
        // n is the number of trigrams; entry i points at the text from position i, so its three
        // chars are the trigram starting there.
        int n = GetDocumentWeight(document);
        char* text = *(char**)((byte*)document + 8);
        byte* tgrams = (byte*)AllocateArray((uint)(n + 1) * 16);
        for (int i = 0; i < n; i++)
        {
            *(char**)(tgrams + i * 16) = text + i;
            *(int*)(tgrams + i * 16 + 8) = docid;
        }

        // Sorting by trigram, then document number, makes repeats of a trigram adjacent.
        qsort(tgrams, (uint)n, 16, &TGramCompare);
        *(int*)_This = n;
        *(void**)((byte*)_This + 8) = tgrams;
    }

    internal static TranslationMemory* InitTranslationMemory(TranslationMemory* _This)
    {
        // The document index lies at offset 0 of the memory and the compressed index at +40; the
        // compressed index is set up before its counters and state are reset.
        InitDocumentIndex((DocumentIndex*)_This);
        InitCompressedIndex((CompressedIndex*)((byte*)_This + 40));
        ResetBitCounters((CompressedIndex*)((byte*)_This + 40));
        ResetCompressedIndexState((CompressedIndex*)((byte*)_This + 40));
        return _This;
    }

    internal static void DestroyTranslationMemory(TranslationMemory* _This)
    {
        // Frees the document index and compressed index set up by InitTranslationMemory.
        DisposeDocumentIndex((DocumentIndex*)_This);
        DisposeCompressedIndex((CompressedIndex*)((byte*)_This + 40));
    }

    /// <summary>
    /// Indexes the segments of the set as documents 1 to n: the document values, then one gap
    /// list of document numbers per distinct trigram, in trigram order.
    /// </summary>
    internal static void BuildTranslationMemory(TranslationMemory* _This, DocumentSet* set)
    {
        // Slot 0 of every per-document array stays unused, since documents run from 1 to ndocs.
        CompressedIndex* ci = (CompressedIndex*)((byte*)_This + 40);
        int ndocs = *(int*)set;
        int count = ndocs + 1;
        int total = 0;
        int ngrams = 0;
        int n = default;
        int i = default;
        int j = default;
        byte* tgrams = default;
        *(int*)_This = count;
        *(void**)((byte*)_This + 8) = AllocateArray((uint)count * 4);
        *(void**)((byte*)_This + 16) = AllocateArray((uint)count * 4);
        *(void**)((byte*)_This + 24) = AllocateArray((uint)count * 4);
        // Per-document arrays live at +8 (vector lengths as floats), +16 (values from
        // NormalizeDocument) and +24 (distinct trigram counts); the documents and containers here
        // are only scratch.
        byte* documents = (byte*)AllocateArray((uint)count * 16);
        byte* containers = (byte*)AllocateArray((uint)count * 16);
        for (int d = 1; d < count; d++)
        {
            InitDocument((Document*)(documents + d * 16));
            // Document d reads segment d - 1 of the set.
            SetDocumentQuery((Document*)(documents + d * 16), (*(char***)((byte*)set + 8))[d - 1]);
            NormalizeDocument((Document*)(documents + d * 16), *(uint**)((byte*)_This + 16) + d);
            InitTGramContainer((TGramContainer*)(containers + d * 16));
            FillTGramContainer((TGramContainer*)(containers + d * 16), (Document*)(documents + d * 16), d);
            n = GetTGramContainerCount((TGramContainer*)(containers + d * 16));
            tgrams = *(byte**)(containers + d * 16 + 8);
            (*(float**)((byte*)_This + 8))[d] = ComputeTGramVectorLength((TGramContainer*)(containers + d * 16), (TGramStruct*)tgrams, n);
            // Repeats of a trigram in one document are adjacent after sorting, so only the first
            // of each run is counted; trigrams abc, abc, bcd count 2.
            for (i = 0; i < n; i++)
            {
                if (i == 0 || TGramCompare2((TGramStruct*)(tgrams + (i - 1) * 16), (TGramStruct*)(tgrams + i * 16)) != 0)
                {
                    (*(uint**)((byte*)_This + 24))[d]++;
                }
            }

            total = total + n;
        }

        // All documents' trigrams are gathered into one array and sorted, so each trigram's run
        // lists its documents in ascending number.
        byte* all = (byte*)AllocateArray((uint)(total + 1) * 16);
        total = 0;
        for (int d = 1; d < count; d++)
        {
            n = GetTGramContainerCount((TGramContainer*)(containers + d * 16));
            memmove(all + total * 16, *(void**)(containers + d * 16 + 8), (uint)n * 16);
            total = total + n;
        }

        qsort(all, (uint)total, 16, &TGramCompare);
        for (i = 0; i < total; i++)
        {
            if (i == 0 || TGramCompare2((TGramStruct*)(all + (i - 1) * 16), (TGramStruct*)(all + i * 16)) != 0)
            {
                ngrams++;
            }
        }

        *(void**)((byte*)ci + 80) = AllocateArray((uint)(ngrams + 1) * 16);
        // A trigram occurs in at most ndocs documents, so count slots are enough for one list.
        int* offsets = (int*)AllocateArray((uint)count * 4);
        for (i = 0; i < total; i = j)
        {
            // A document that holds the gram more than once is listed once.
            n = 0;
            for (j = i; j < total && TGramCompare2((TGramStruct*)(all + i * 16), (TGramStruct*)(all + j * 16)) == 0; j++)
            {
                // Numbers in a run ascend, so comparing with the last one stored drops repeats;
                // documents 2, 2, 5 give the list 2, 5.
                if (n == 0 || offsets[n - 1] != *(int*)(all + j * 16 + 8))
                {
                    offsets[n++] = *(int*)(all + j * 16 + 8);
                }
            }

            // The new entry fills the slot at the current count, and the count grows after its
            // list is written.
            CompressedIndexTGramStruct* entry = GetIndexArrayItem(ci, GetCompressedIndexCount(ci));
            SetTrigGramData((char*)entry, *(char**)(all + i * 16));
            *(int*)((byte*)entry + 8) = n;
            *(int*)((byte*)entry + 12) = *(int*)((byte*)ci + 32);
            // The entry notes the write word before its list is written; SeekCompressedIndexList
            // later starts reading at bit 0 of that word.
            AddIndicesToCompressedIndex(ci, offsets, n);
            FlushBitCounter(ci);
            *(int*)((byte*)ci + 20) = (GetCompressedIndexCount(ci) + 1);
        }

        // Only the scratch documents and containers are freed; the per-document arrays and the
        // index stay with the memory.
        for (int d = 1; d < count; d++)
        {
            DisposeTGramContainer((TGramContainer*)(containers + d * 16));
            DisposeDocument((Document*)(documents + d * 16));
        }

        delete(offsets);
        delete(all);
        delete(containers);
        delete(documents);
    }

    /// <summary>
    /// Fills the set with the segments, each wrapped in blanks by StringToWchar.
    /// </summary>
    internal static void SetDocumentSetSegments(DocumentSet* _This, IList<string> segments)
    {
        // The set owns this pointer array and each string in it until DisposeDocumentSet.
        char** documents = (char**)AllocateArray((uint)(segments.Count * sizeof(char*)));
        for (int i = 0; i < segments.Count; i++)
        {
            documents[i] = StringToWchar(segments[i]);
        }

        *(int*)_This = segments.Count;
        *(char***)((byte*)_This + 8) = documents;
    }

    /// <summary>
    /// The file named at +16 holds one segment per line.
    /// </summary>
    internal static bool readDocumentSet(DocumentSet* _This)
    {
        // The path at +16 is a null-terminated wide string.
        string path = new string(*(char**)((byte*)_This + 16));
        if (!File.Exists(path))
        {
            return false;
        }

        SetDocumentSetSegments(_This, File.ReadAllLines(path));
        return true;
    }

    internal static void DisposeDocumentSet(DocumentSet* _This)
    {
        for (int i = 0; i < *(int*)_This; i++)
        {
            delete((*(char***)((byte*)_This + 8))[i]);
        }

        delete(*(void**)((byte*)_This + 8));
        delete(*(void**)((byte*)_This + 16));
    }

    internal static bool writeCompressedIndex(CompressedIndex* _This, string indexpath)
    {
        TMFile file = new TMFile();
        if (!file.Open(indexpath, FileMode.Create, FileAccess.Write))
        {
            return false;
        }

        // A part-filled last word is written too: write word 10 with bit 5 gives 11 words.
        bool succeeded = file.WriteInt32Array(*(uint**)_This, *(int*)((byte*)_This + 32) + ((*(int*)((byte*)_This + 36) > 0) ? 1 : 0));
        file.Close();
        return succeeded;
    }

    /// <summary>
    /// Two spare words stay zero behind the stream, so mmsReadBits may read one word ahead.
    /// </summary>
    internal static bool readCompressedIndex(CompressedIndex* _This, string indexpath)
    {
        TMFile file = new TMFile();
        if (!file.Open(indexpath, FileMode.Open, FileAccess.Read))
        {
            return false;
        }

        // The size in bytes sets both the buffer and the write position, which lands at the end so
        // further writes append.
        int size = file.GetSize();
        delete(*(void**)_This);
        *(void**)_This = AllocateArray((uint)size + 8);
        *(int*)((byte*)_This + 12) = size / 4 + 2;
        *(int*)((byte*)_This + 32) = size / 4;
        *(int*)((byte*)_This + 36) = 0;
        bool succeeded = file.ReadInt32Array(*(uint**)_This);
        file.Close();
        // Resetting the state readies the stream to be read from the start.
        ResetCompressedIndexState(_This);
        return succeeded;
    }

    internal static bool writeCompressedTGramStruct(CompressedIndex* _This, string indexpath)
    {
        TMFile file = new TMFile();
        if (!file.Open(indexpath, FileMode.Create, FileAccess.Write))
        {
            return false;
        }

        // Only the filled entries are written; the empty slot after them is not.
        bool succeeded = file.WriteStructArray(GetIndexArrayItem(_This, 0), GetCompressedIndexCount(_This));
        file.Close();
        return succeeded;
    }

    internal static bool readCompressedTGramStruct(CompressedIndex* _This, string indexpath)
    {
        TMFile file = new TMFile();
        if (!file.Open(indexpath, FileMode.Open, FileAccess.Read))
        {
            return false;
        }

        // One extra slot is allocated so lowerCompressedIndexTGramArray's empty entry exists after
        // a load.
        int count = file.GetSize() / 16;
        delete(*(void**)((byte*)_This + 80));
        *(void**)((byte*)_This + 80) = AllocateArray((uint)(count + 1) * 16);
        *(int*)((byte*)_This + 20) = count;
        bool succeeded = file.ReadStructArray(GetIndexArrayItem(_This, 0));
        file.Close();
        return succeeded;
    }

    /// <summary>
    /// The file's length sets the count of entries at +0.
    /// </summary>
    internal static bool readDocumentIndexInt32FromFile(DocumentIndex* _This, string indexpath, uint** values)
    {
        TMFile file = new TMFile();
        if (!file.Open(indexpath, FileMode.Open, FileAccess.Read))
        {
            return false;
        }

        *(int*)_This = file.GetSize() / 4;
        delete(*values);
        *values = (uint*)AllocateArray((uint)file.GetSize() + 4);
        bool succeeded = file.ReadInt32Array(*values);
        file.Close();
        return succeeded;
    }

    internal static bool writeDocumentIndexInt32ToFile(DocumentIndex* _This, string indexpath, uint* values, int count)
    {
        TMFile file = new TMFile();
        if (!file.Open(indexpath, FileMode.Create, FileAccess.Write))
        {
            return false;
        }

        bool succeeded = file.WriteInt32Array(values, count);
        file.Close();
        return succeeded;
    }

    /// <summary>
    /// Reads the float weights at +8.
    /// </summary>
    internal static bool readDocumentIndexUint32FromFile(DocumentIndex* _This, string indexpath)
    {
        TMFile file = new TMFile();
        if (!file.Open(indexpath, FileMode.Open, FileAccess.Read))
        {
            return false;
        }

        // The buffer takes the larger of the file's size and four bytes per document, so each
        // document slot exists even when the file is shorter.
        int size = (file.GetSize() > *(int*)_This * 4) ? file.GetSize() : *(int*)_This * 4;
        delete(*(void**)((byte*)_This + 8));
        *(void**)((byte*)_This + 8) = AllocateArray((uint)size + 4);
        bool succeeded = file.ReadDoubleArray(*(float**)((byte*)_This + 8));
        file.Close();
        return succeeded;
    }

    internal static bool writeDocumentIndexWeightsToFile(DocumentIndex* _This, string indexpath)
    {
        TMFile file = new TMFile();
        if (!file.Open(indexpath, FileMode.Create, FileAccess.Write))
        {
            return false;
        }

        bool succeeded = file.WriteDoubleArray(*(float**)((byte*)_This + 8), *(int*)_This);
        file.Close();
        return succeeded;
    }

    /// <summary>
    /// Keeps the 1024 best matches in descending order; the 1025th entry takes the one pushed out.
    /// </summary>
    internal static void InsertBestMatch(CBestMatches* _This, float score, int document)
    {
        // Entries are 8 bytes, a float score then a document number; the count is kept at +8200,
        // after 1025 entries.
        int count = GetBestMatchCount(_This);
        int pos = FindInsertPosition(_This, score);
        if (pos >= 1024)
        {
            return;
        }

        // Later entries move down one slot; with scores 0.9, 0.7, 0.5 and a new 0.8 at position 1,
        // two entries move and the list becomes 0.9, 0.8, 0.7, 0.5.
        memmove((byte*)_This + (pos + 1) * 8, (byte*)_This + pos * 8, (uint)((count - pos) * 8));
        *(float*)((byte*)_This + pos * 8) = score;
        *(int*)((byte*)_This + pos * 8 + 4) = document;
        if (count < 1024)
        {
            *(int*)((byte*)_This + 8200) = count + 1;
        }
    }

    /// <summary>
    /// Adds the tf-idf weight of each distinct trigram of the query, as ComputeTfIdfNorm weighs
    /// it, to the score of every document in its list, and counts the document's hits. Returns
    /// the number of distinct trigrams of the query; *norm gets the query's norm.
    /// </summary>
    internal static int ScoreDocuments(TranslationMemory* _This, string query, float* norm)
    {
        CompressedIndex* ci = (CompressedIndex*)((byte*)_This + 40);
        // count is ndocs + 1, so the query's norm uses count - 1 documents.
        int count = GetDocumentIndexCount((DocumentIndex*)_This);
        int ngrams = 0;
        int cursor = 0;
        int listlength = default;
        int document = default;
        float weight = default;
        uint length = default;
        Document querydoc;
        TGramContainer container;
        InitDocument(&querydoc);
        char* text = StringToWchar(query);
        SetDocumentQuery(&querydoc, text);
        delete(text);
        NormalizeDocument(&querydoc, &length);
        InitTGramContainer(&container);
        // The query's trigrams get document number 0 and come back sorted, so repeats are
        // adjacent.
        FillTGramContainer(&container, &querydoc, 0);
        int n = GetTGramContainerCount(&container);
        byte* tgrams = *(byte**)((byte*)&container + 8);
        *norm = ComputeTfIdfNorm(&container, (TGramStruct*)tgrams, n, count - 1, ci);
        // The score array at +32 is allocated once and reused by every query; each slot holds a
        // float score and an int hit count.
        if (*(void**)((byte*)_This + 32) == null)
        {
            *(void**)((byte*)_This + 32) = AllocateArray((uint)count * 8);
        }

        byte* pairs = *(byte**)((byte*)_This + 32);
        for (document = 0; document < count; document++)
        {
            *(long*)(pairs + document * 8) = 0;
        }

        // The loop runs to n inclusive so the last run is closed; each run from cursor to i is one
        // distinct trigram, and i - cursor is how often it occurs in the query. With no trigrams
        // the loop does nothing and 0 is returned.
        for (int i = 1; i <= n; i++)
        {
            if (i < n && TGramCompare2((TGramStruct*)(tgrams + (i - 1) * 16), (TGramStruct*)(tgrams + i * 16)) == 0)
            {
                continue;
            }

            ngrams++;
            CompressedIndexTGramStruct* entry = lowerCompressedIndexTGramArray(ci, (TGramStruct*)(tgrams + cursor * 16));
            listlength = *(int*)((byte*)entry + 8);
            // A length of 0 means the trigram is not indexed, so no document scores from it.
            if (listlength > 0)
            {
                // The ratio uses integer division; with 100 documents, a list of 10 and a trigram
                // twice in the query, the weight is 2 * ln(11), about 4.80, and a list of 30 gives
                // 2 * ln(4).
                weight = (float)((double)(float)(i - cursor) * (double)NaturalLogSingle((float)((uint)(count - 1) / (uint)listlength + 1u)));
                SeekCompressedIndexList(ci, entry);
                for (int s = 0; s < listlength; s++)
                {
                    // Decoded numbers run from 1 to ndocs, so they index the score array directly.
                    document = DecodeNextIndex(ci);
                    *(float*)(pairs + document * 8) += weight;
                    *(int*)(pairs + document * 8 + 4) += 1;
                }
            }

            cursor = i;
        }

        DisposeTGramContainer(&container);
        DisposeDocument(&querydoc);
        return ngrams;
    }

    /// <summary>
    /// Mode 0 takes every document that shares a trigram with the query, 1 only those holding
    /// all trigrams of the query, 2 only those whose trigrams all occur in the query. The score
    /// is the cosine of the query's tf-idf vector and the document's vector. The result holds
    /// positions in the segments the index was built from, most similar first.
    /// </summary>
    internal static List<int> CollectBestMatches(TranslationMemory* _This, string query, int mode)
    {
        CBestMatches bestmatches;
        float norm = default;
        int hits = default;
        InitBestMatches(&bestmatches);
        int ngrams = ScoreDocuments(_This, query, &norm);
        byte* pairs = *(byte**)((byte*)_This + 32);
        // Slot 0 holds no document and is skipped.
        for (int d = 1; d < GetDocumentIndexCount((DocumentIndex*)_This); d++)
        {
            hits = *(int*)(pairs + d * 8 + 4);
            // hits counts the distinct query trigrams found in a document. Mode 1 needs that to
            // equal the query's count; mode 2 needs it to equal the document's own distinct count
            // at +24.
            if (hits == 0 || (mode == 1 && hits != ngrams) || (mode == 2 && (uint)hits != (*(uint**)((byte*)_This + 24))[d]))
            {
                continue;
            }

            // A document without hits is skipped, so norm is never zero here.
            InsertBestMatch(&bestmatches, *(float*)(pairs + d * 8) / (norm * (*(float**)((byte*)_This + 8))[d]), d);
        }

        List<int> positions = new List<int>();
        for (int i = 0; i < GetBestMatchCount(&bestmatches); i++)
        {
            // Subtracting 1 turns the document number back into the segment's position.
            positions.Add(*(int*)((byte*)GetBestMatch(&bestmatches, i) + 4) - 1);
        }

        DisposeBestMatches(&bestmatches);
        return positions;
    }

    internal static List<int> GetMatchingResult(TranslationMemory* _This, string query, bool bConcordance)
    {
        // bConcordance selects mode 1; otherwise every document sharing a trigram is ranked.
        return CollectBestMatches(_This, query, bConcordance ? 1 : 0);
    }

    internal static List<int> GetConcordanceResult(TranslationMemory* _This, string query)
    {
        return GetMatchingResult(_This, query, true);
    }

    internal static List<int> GetTerminologyResult(TranslationMemory* _This, string query)
    {
        return CollectBestMatches(_This, query, 2);
    }
}
