// Stand-in for the filter framework's native file side (Garletor.FileTypeSupport.Framework.NativeApi): the
// parser of the one bilingual format the stand-in reads.
//
// Format: a text file; each line that is not empty and does not start with '#' is one paragraph
// unit with one segment pair: "source<TAB>target", optionally followed by "<TAB>level", a
// ConfirmationLevel name (Translated when left out). A line without a tab has an empty target.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Garletor.FileTypeSupport.Framework.BilingualApi;
using Garletor.FileTypeSupport.Framework.BilingualApi.Implementation;

namespace Garletor.FileTypeSupport.Framework.NativeApi
{
    public static class TabDelimitedFileParser
    {
        /// <summary>The paragraph units of the file; problems of a line go to report (line number, text).</summary>
        public static List<IParagraphUnit> Parse(string filePath, Encoding encoding, Action<int, string> report)
        {
            List<IParagraphUnit> units = new List<IParagraphUnit>();
            string[] lines = File.ReadAllLines(filePath, encoding);
            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i];
                if (line.Trim().Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                string[] parts = line.Split('\t');
                ConfirmationLevel level = ConfirmationLevel.Translated;
                if (parts.Length > 2 && !Enum.TryParse(parts[2].Trim(), out level))
                {
                    report(i + 1, "unknown confirmation level " + parts[2]);
                    level = ConfirmationLevel.Unspecified;
                }
                ParagraphUnit unit = new ParagraphUnit();
                unit.Pairs.Add(new SegmentPair(MakeSegment(parts[0]), MakeSegment(parts.Length > 1 ? parts[1] : ""), level));
                units.Add(unit);
            }
            return units;
        }

        private static ISegment MakeSegment(string text)
        {
            Segment segment = new Segment();
            if (text.Length > 0)
            {
                segment.Items.Add(new PlainText(text));
            }
            return segment;
        }
    }
}
