/*
 * Five short texts, each followed by a zero-byte separator, are compressed together. The test
 * checks that the output is smaller than the input and that each entry of CompressedIndex
 * decompresses on its own back to its text, in input order. It also checks that decompressing the
 * whole body yields the texts joined with no separators.
 */
using System.IO;
using System.Linq;
using System.Text;
using TMFramework.Compression;
using Xunit;

namespace TMFramework.Tests
{
    public class BPECompressionTests
    {
        [Fact]
        public void CompressedSetsDecompressToTheirStrings()
        {
            string[] texts = { "the file is open", "the file is saved", "the window is open", "the file is closed", "the window is saved" };
            byte[] separator = { 0 };
            MemoryStream input = new MemoryStream();
            foreach (string text in texts)
            {
                byte[] bytes = Encoding.UTF8.GetBytes(text);
                input.Write(bytes, 0, bytes.Length);
                input.Write(separator, 0, separator.Length);
            }
            // The stream is rewound after writing so that Compress reads from its start.
            input.Position = 0;

            BPECompression compression = new BPECompression(separator);
            MemoryStream output = new MemoryStream();
            compression.Compress(input, output);

            Assert.True(output.Length < input.Length);
            BPEIndexableDecompression decompression = new BPEIndexableDecompression(output, separator);
            // Each set is decoded through the indexable decompressor, which reads the compressed
            // output together with the same separator.
            Assert.Equal(texts, compression.CompressedIndex.Select(set => decompression.Decompress(set, Encoding.UTF8)));

            // The whole body decompresses to the sets without their separators.
            MemoryStream whole = new MemoryStream();
            new BPEDecompression(output).Decompress(whole);
            Assert.Equal(string.Concat(texts), Encoding.UTF8.GetString(whole.ToArray()));
        }
    }
}
