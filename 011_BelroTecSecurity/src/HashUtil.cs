using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using System.Globalization;

namespace BelroTec.Security
{
    /// <summary>
    /// Utility to compute the hash.
    /// </summary>
    public static class HashUtil
    {
        /// <summary>
        /// Compare MD5 of two streams.
        /// </summary>
        public static bool MD5HashEquals(Stream sa, Stream sb)
        {
            if (sa == null)
            {
                throw new ArgumentNullException("sa");
            }
            if (sb == null)
            {
                throw new ArgumentNullException("sb");
            }

            // Both streams are rewound before and after hashing. The two 32-character lowercase
            // hex strings are then compared ordinally.
            return String.CompareOrdinal(ComputeMD5Hash(sa), ComputeMD5Hash(sb)) == 0;
        }

        /// <summary>
        /// Compare MD5 of an external file and passed in value.
        /// </summary>
        public static bool MD5HashEquals(string sourcePath, string hash)
        {
            if (string.IsNullOrEmpty(sourcePath))
            {
                throw new ArgumentNullException("sourcePath");
            }

            if (!File.Exists(sourcePath))
            {
                throw new FileNotFoundException(sourcePath);
            }

            bool retValue = false;
            using (Stream fileStream = File.OpenRead(sourcePath))
            {
                // The overload called here rejects a null or empty hash before anything is read.
                retValue = MD5HashEquals(fileStream, hash);
                fileStream.Close();
            }
            return retValue;
        }

        /// <summary>
        /// Compare MD5 of a stream and passed in value.
        /// </summary>
        public static bool MD5HashEquals(Stream sourceStream, string hash)
        {
            if (string.IsNullOrEmpty(hash))
            {
                throw new ArgumentNullException("hash");
            }

            string md5 = ComputeMD5Hash(sourceStream);

            // The comparison is ordinal, so the expected hash must be lowercase hex; an uppercase
            // digest never matches.
            return string.CompareOrdinal(md5, hash) == 0;
        }

        /// <summary>
        /// Compute the MD5 value.
        /// </summary>
        /// <param name="sourcePath"></param>
        /// <returns></returns>
        public static string ComputeMD5Hash(string sourcePath)
        {
            if (string.IsNullOrEmpty(sourcePath))
            {
                throw new ArgumentNullException("sourcePath");
            }

            if (!File.Exists(sourcePath))
            {
                throw new FileNotFoundException(sourcePath);
            }

            string result = null;
            using (Stream fileStream = File.OpenRead(sourcePath))
            {
                result = ComputeMD5Hash(fileStream);
                fileStream.Close();
            }
            return result;

        }

        /// <summary>
        /// Compute the MD5 value.
        /// </summary>
        /// <param name="sourceStream"></param>
        /// <returns></returns>
        public static string ComputeMD5Hash(Stream sourceStream)
        {
            if (sourceStream == null)
            {
                throw new ArgumentNullException("sourceStream");
            }

            // Reading Position and calling Seek need a seekable stream. A non-seekable one throws
            // NotSupportedException.
            MD5 md5 = MD5.Create();

            // Reset the position in the stream to avoid it getting empty
            if (sourceStream.Position != 0)
            {
                sourceStream.Seek(0, SeekOrigin.Begin);
            }

            byte[] hash = md5.ComputeHash(sourceStream);
            // Reset the position after the computation of the hash, so that caller can use the source stream afterwards without the need of reset the position before use
            sourceStream.Seek(0, SeekOrigin.Begin);

            StringBuilder sb = new StringBuilder();

            for (int i = 0; i < hash.Length; i++)
            {
                // "x2" gives two lowercase hex digits per byte, so the 16-byte MD5 becomes 32
                // characters.
                sb.Append(hash[i].ToString("x2", CultureInfo.InvariantCulture));
            }
            return sb.ToString();
        }
    };
}
