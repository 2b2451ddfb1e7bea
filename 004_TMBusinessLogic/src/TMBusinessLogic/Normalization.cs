using System;

namespace TMBusinessLogic
{
    internal static class Normalization
    {
        //***************************************************************
        //* Method:      NormalizeSegment
        //* FullName:    Normalization.NormalizeSegment
        //* Description: Lowers the text in place, turns every char that is no letter or
        //*              digit into a blank and keeps one blank of a run
        //* Parameter:   segment: the text, terminated again after the change
        //*              length: its length in chars
        //*              documentlengths: receives the new length
        //* Returns:     Number of trigrams in the new text
        //***************************************************************
        public static unsafe int NormalizeSegment(char* segment, int length, uint* documentlengths)
        {
            int pos = 0;
            for (int i = 0; i < length; i++)
            {
                char c = Char.ToLowerInvariant(segment[i]);
                if (!Char.IsLetterOrDigit(c))
                    c = ' ';
                if (c == ' ' && pos > 0 && segment[pos - 1] == ' ')
                    continue;
                segment[pos++] = c;
            }
            segment[pos] = '\0';
            *documentlengths = (uint)pos;

            return (pos > 2) ? pos - 2 : 0;
        }
    }
}
