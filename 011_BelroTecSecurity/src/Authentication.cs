/*
 * Converts an AuthenticationTicket to a base64 string and back: Encrypt packs the ticket into a
 * binary blob behind an 8-byte random salt, appends an HMAC of that blob, encrypts the result with
 * a fresh IV placed in front, and base64-encodes it; Decrypt undoes each step in reverse order and
 * rebuilds the ticket. The nested Config class holds the shared state: algorithm names and keys
 * read once from BelroTecConfiguration when the type initializes, with AES/SHA1 and random keys as
 * fallbacks. Its static fields initialize in textual order, so _encryptionAlgorithm is set before
 * _init("encryption") calls _getEncryptionAlgorithm.
 */
using System;
using System.Configuration;
using System.IO;
using System.Security.Cryptography;
using System.Text;

using log4net;

using BelroTec.Configuration;

namespace BelroTec.Security
{
    /// <summary>
    /// Authentication methods.
    /// </summary>
    public static class Authentication
    {
        /// <summary>
        /// Config data.
        /// </summary>
        static class Config
        {
            /// <summary>
            /// Logger instance.
            /// </summary>
            static readonly ILog _log = LogManager.GetLogger(typeof(Config));

            /// <summary>
            /// Hash key size.
            /// </summary>
            static int _VALIDATION_KEY_SIZE = 96;

            /// <summary>
            /// Initialize string.
            /// </summary>
            /// <param name="data"></param>
            /// <returns></returns>
            static string _initString(string data)
            {
                // Maps "enc" or "hash" to the configured algorithm name. If the runtime section,
                // the authentication element or the value is missing or empty, it falls back to
                // "AES" or "SHA1". Any other key returns null.
                string result = null;
                // Each level is checked in turn, so a config file without the section or element
                // still reaches the defaults below.
                if (BelroTecConfiguration.RuntimeSection != null &&
                    BelroTecConfiguration.RuntimeSection.ElementInformation.IsPresent &&
                    BelroTecConfiguration.RuntimeSection.AuthenticationElement.ElementInformation.IsPresent)
                {
                    switch (data)
                    {
                        case "enc":
                            if (!String.IsNullOrEmpty(BelroTecConfiguration.RuntimeSection.AuthenticationElement.EncryptionAlgorithm))
                            {
                                result = BelroTecConfiguration.RuntimeSection.AuthenticationElement.EncryptionAlgorithm;
                            }
                            break;
                        case "hash":
                            if (!String.IsNullOrEmpty(BelroTecConfiguration.RuntimeSection.AuthenticationElement.HashAlgorithm))
                            {
                                result = BelroTecConfiguration.RuntimeSection.AuthenticationElement.HashAlgorithm;
                            }
                            break;
                    }
                }
                if (string.IsNullOrEmpty(result))
                {
                    switch (data)
                    {
                        case "enc":
                            result = "AES";
                            break;
                        case "hash":
                            result = "SHA1";
                            break;
                    }
                }
                // Any key other than "enc" is logged with the label "Hash".
                _log.DebugFormat("{0} algorithm: {1}", (data == "enc" ? "Encryption" : "Hash"), result);
                return result;
            }


            /// <summary>
            /// Initialize keys.
            /// </summary>
            /// <param name="data"></param>
            static byte[] _init(string data)
            {
                // Builds the key for "validation" or "encryption". The validation key is 96 bytes.
                // The encryption key is the algorithm's default KeySize in bytes: 256/8 = 32 for
                // RijndaelManaged and 192/8 = 24 for TripleDES.
                byte[] storedKey = null;
                int keySize = (data.Equals("validation") ? _VALIDATION_KEY_SIZE : _getEncryptionAlgorithm().KeySize / 8);
                byte[] generatedKey = new Byte[keySize];

                if (BelroTecConfiguration.RuntimeSection != null &&
                    BelroTecConfiguration.RuntimeSection.ElementInformation.IsPresent &&
                    BelroTecConfiguration.RuntimeSection.AuthenticationElement.ElementInformation.IsPresent)
                {
                    switch (data)
                    {
                        case "validation":
                            if (!String.IsNullOrEmpty(BelroTecConfiguration.RuntimeSection.AuthenticationElement.ValidationKey))
                            {
                                // The stored key is base64 text, and Convert.FromBase64String
                                // throws FormatException if the text is malformed.
                                storedKey = Convert.FromBase64String(BelroTecConfiguration.RuntimeSection.AuthenticationElement.ValidationKey);
                            }
                            break;
                        case "encryption":
                            if (!String.IsNullOrEmpty(BelroTecConfiguration.RuntimeSection.AuthenticationElement.EncryptionKey))
                            {
                                storedKey = Convert.FromBase64String(BelroTecConfiguration.RuntimeSection.AuthenticationElement.EncryptionKey);
                            }
                            break;
                    }
                }

                // With no stored key, a random key is made each time the type initializes. Tickets
                // made by one process then fail validation or decryption in another process, or
                // after a restart.
                if (storedKey == null)
                {
                    new RNGCryptoServiceProvider().GetBytes(generatedKey);
                }
                else
                {
                    // A stored key at least keySize long is cut down to its first keySize bytes,
                    // and a shorter one throws. Example with AES: a 40-byte key uses bytes 0..31,
                    // and a 20-byte key throws "Encryption Key is too short."
                    if (data.Equals("validation") &&
                        storedKey.Length >= keySize)
                    {
                        Buffer.BlockCopy(storedKey, 0, generatedKey, 0, keySize);
                    }
                    else if (data.Equals("encryption") &&
                             storedKey.Length >= keySize)
                    {
                        Buffer.BlockCopy(storedKey, 0, generatedKey, 0, keySize);
                    }
                    else
                    {
                        if (data.Equals("validation"))
                        {
                            throw new InvalidOperationException("Validation Key is too short.");
                        }
                        if (data.Equals("encryption"))
                        {
                            throw new InvalidOperationException("Encryption Key is too short.");
                        }
                    }
                }
                // Any key other than "encryption" is logged with the label "Hash".
                _log.DebugFormat("{0} key size: {1}", (data == "encryption" ? "Encryption" : "Hash"), generatedKey.Length);

                return generatedKey;
            }

            /// <summary>
            /// Encryption algorithm.
            /// </summary>
            static string _encryptionAlgorithm = _initString("enc");

            /// <summary>
            /// Hash algorithm.
            /// </summary>
            static string _hashAlgorithm = _initString("hash");

            /// <summary>
            /// Validation key.
            /// </summary>
            static byte[] _validationKey = _init("validation");

            /// <summary>
            /// Encryption key.
            /// </summary>
            static byte[] _encryptionKey = _init("encryption");

            /// <summary>
            /// Hash size.
            /// </summary>
            static int _hashSize = (_hashAlgorithm == "SHA1" ? 20 : 16);

            /// <summary>
            /// Hash size.
            /// </summary>
            public static int HashSize
            {
                // 20 matches the HMACSHA1 output length and 16 matches HMACMD5. _validateData
                // relies on this to split the trailing MAC off the decrypted data.
                get
                {
                    return _hashSize;
                }
            }

            /// <summary>
            /// Hash data.
            /// </summary>
            /// <param name="bytes"></param>
            /// <returns></returns>
            public static byte[] ComputeHash(byte[] bytes)
            {
                // Computes an HMAC keyed with the validation key, using a new hasher instance for
                // each call.
                switch (_hashAlgorithm)
                {
                    case "SHA1":
                        HMACSHA1 sha1Hasher = new HMACSHA1(_validationKey);
                        return sha1Hasher.ComputeHash(bytes);

                    case "MD5":
                        HMACMD5 md5Hasher = new HMACMD5(_validationKey);
                        return md5Hasher.ComputeHash(bytes);
                }

                // Reached for any configured hash name other than "SHA1" or "MD5".
                throw new InvalidOperationException("Configuration Invalid");
            }
            /// <summary>
            /// Encrypt or decrypt data.
            /// </summary>
            /// <param name="decrypt"></param>
            /// <param name="bytes"></param>
            /// <returns></returns>
            public static byte[] EncryptOrDecryptData(bool decrypt, byte[] bytes)
            {
                byte[] data = null;

                // A new algorithm instance is made for each call, so the Key and IV set below
                // never carry over between calls. The default mode is CBC with PKCS7 padding.
                SymmetricAlgorithm encryptionAlgorithm = _getEncryptionAlgorithm();

                encryptionAlgorithm.Key = _encryptionKey;
                if (!decrypt)
                {
                    // Encryption uses a new random IV for each call, and the output is laid out as
                    // [IV][ciphertext]. Example with AES: 100 plaintext bytes pad to 112, plus a
                    // 16-byte IV gives 128 bytes.
                    encryptionAlgorithm.GenerateIV();
                    MemoryStream ms = new MemoryStream();
                    CryptoStream cs = new CryptoStream(ms, encryptionAlgorithm.CreateEncryptor(), CryptoStreamMode.Write);
                    cs.Write(bytes, 0, bytes.Length);
                    // Closing the CryptoStream flushes the final padded block; ToArray still works
                    // on the MemoryStream after it is closed.
                    cs.Close();

                    byte[] encData = ms.ToArray();
                    data = new byte[encData.Length + encryptionAlgorithm.IV.Length];
                    Buffer.BlockCopy(encryptionAlgorithm.IV, 0, data, 0, encryptionAlgorithm.IV.Length);
                    Buffer.BlockCopy(encData, 0, data, encryptionAlgorithm.IV.Length, encData.Length);
                    ms.Close();
                }
                else
                {
                    // The IV length comes from the fresh instance's block size (16 for AES, 8 for
                    // 3DES). Input shorter than that cannot hold an IV, so it throws.
                    if (bytes == null || bytes.Length < encryptionAlgorithm.IV.Length)
                    {
                        throw new InvalidOperationException("Invalid ticket data.");
                    }
                    byte[] cipher = new byte[bytes.Length - encryptionAlgorithm.IV.Length];
                    byte[] IV = new byte[encryptionAlgorithm.IV.Length];
                    Buffer.BlockCopy(bytes, 0, IV, 0, encryptionAlgorithm.IV.Length);
                    Buffer.BlockCopy(bytes, encryptionAlgorithm.IV.Length, cipher, 0, cipher.Length);

                    encryptionAlgorithm.IV = IV;

                    // Decrypted output is read one block at a time into a 4096-byte buffer. Output
                    // beyond _MAX_TICKET_SIZE throws before it is copied, and invalid padding
                    // raises CryptographicException from Read.
                    byte[] buffer = new byte[encryptionAlgorithm.BlockSize / 8];
                    using (MemoryStream ms = new MemoryStream(cipher))
                    using (CryptoStream cs = new CryptoStream(ms, encryptionAlgorithm.CreateDecryptor(), CryptoStreamMode.Read))
                    {
                        int count = 0;
                        int read;

                        byte[] temp = new byte[Authentication._MAX_TICKET_SIZE];
                        do
                        {
                            read = cs.Read(buffer, 0, buffer.Length);
                            if (count + read > temp.Length)
                            {
                                throw new InvalidOperationException("Ticket data is too large.");
                            }
                            Buffer.BlockCopy(buffer, 0, temp, count, read);
                            count += read;
                        } while (read > 0);

                        cs.Close();
                        ms.Close();

                        // The result is trimmed to the count of bytes actually decrypted.
                        data = new byte[count];
                        Buffer.BlockCopy(temp, 0, data, 0, count);
                    }
                }

                return data;
            }

            /// <summary>
            /// Encryption algorithm.
            /// </summary>
            /// <returns></returns>
            private static SymmetricAlgorithm _getEncryptionAlgorithm()
            {
                SymmetricAlgorithm crypto;

                // "AES" maps to RijndaelManaged and "3DES" to TripleDES. Any other name throws
                // here, including during type initialization through _init("encryption"), which
                // makes every later use of Config fail.
                switch (_encryptionAlgorithm)
                {
                    case "AES":
                        crypto = new RijndaelManaged();
                        break;
                    case "3DES":
                        crypto = new TripleDESCryptoServiceProvider();
                        break;

                    default:
                        throw new InvalidOperationException("Configuration Invalid");
                }
                return crypto;
            }
        };

        /// <summary>
        /// Maximum ticket size.
        /// </summary>
        private static int _MAX_TICKET_SIZE = 4096;
        /// <summary>
        /// Guid size.
        /// </summary>
        private static int _GUID_SIZE = 16;

        /// <summary>
        /// Serializes the ticket into a 4096-byte buffer and returns only the used prefix. The
        /// first 8 bytes are a random salt, so two identical tickets produce different blobs and
        /// MACs.
        /// </summary>
        private static byte[] _makeTicketIntoBinaryBlob(AuthenticationTicket ticket)
        {
            byte[] result = new byte[_MAX_TICKET_SIZE];
            byte[] pVersion = new byte[1];
            long[] dates = new long[2];
            byte[] salt = new byte[8]; // "salt" to distinguish ticket, even if they occur at the exact same instance
            new RNGCryptoServiceProvider().GetBytes(salt);
            Buffer.BlockCopy(salt, 0, result, 0, 8);

            // The version is stored as one byte, so values wrap: 256 is stored as 0.
            pVersion[0] = (byte)ticket.Version;
            // ToFileTime converts local time to UTC file time and throws for dates before 1601.
            dates[0] = ticket.IssueDate.ToFileTime();
            dates[1] = ticket.ExpirationDate.ToFileTime();
            int totalSize = _constructTicket(result, ticket.Id, ticket.Name, ticket.UserData, pVersion, dates);
            if (totalSize < 0)
                return null;

            byte[] ticketData = new byte[totalSize];
            Buffer.BlockCopy(result, 0, ticketData, 0, totalSize);
            return ticketData;
        }

        /// <summary>
        /// Writes, from offset 8: [version:1][guid:16][name UTF-16LE][00
        /// 00][issue,expiry:2×8][userData UTF-16LE][00 00], and returns the total length. The 00 00
        /// terminators are only skipped over here; they stay zero because the buffer is newly
        /// allocated. Example with name "ab" and empty data: 8 → 9 → 25 → 31 → 47 → 49. Writing
        /// past 4096 makes BlockCopy throw, and a null name or null data makes GetBytes throw.
        /// </summary>
        private static int _constructTicket(byte[] pData, Guid id, string name, string data, byte[] pVersion, long[] pDates)
        {
            int mark = 8;

            Buffer.BlockCopy(pVersion, 0, pData, mark++, 1);
            Buffer.BlockCopy(id.ToByteArray(), 0, pData, mark, _GUID_SIZE);

            mark += _GUID_SIZE;

            UnicodeEncoding encoding = new UnicodeEncoding();
            Buffer.BlockCopy(encoding.GetBytes(name), 0, pData, mark, encoding.GetBytes(name).Length);

            mark += encoding.GetBytes(name).Length + 2;
            // Copies the two longs as raw bytes in the platform's byte order, and _parseTicket
            // reads them back the same way.
            Buffer.BlockCopy(pDates, 0, pData, mark, pDates.Length * 8);
            mark += pDates.Length * 8;
            Buffer.BlockCopy(encoding.GetBytes(data), 0, pData, mark, encoding.GetBytes(data).Length);
            mark += encoding.GetBytes(data).Length + 2;

            return mark;
        }

        /// <summary>
        /// Reverses _constructTicket. The salt at bytes 0..7 is skipped, and each string is read up
        /// to its 00 00 terminator.
        /// </summary>
        private static void _parseTicket(byte[] pData, int iDataLen, byte[] pId, StringBuilder name, StringBuilder data, byte[] pVersion, long[] pDates)
        {
            int mark = 8;

            // 25 bytes (salt 8, version 1, guid 16) are the minimum needed before the name.
            if (iDataLen < mark + 1 + pId.Length)
            {
                throw new InvalidOperationException("Invalid ticket data.");
            }

            Buffer.BlockCopy(pData, mark++, pVersion, 0, 1);

            Buffer.BlockCopy(pData, mark, pId, 0, pId.Length);

            mark += pId.Length;
            int i = mark;
            // The scan steps two bytes at a time from mark, so it checks UTF-16 code-unit
            // boundaries rather than even offsets. Without a terminator it stops at the end of the
            // data.
            for (; i + 1 < iDataLen; i += 2)
            {
                if (pData[i] == 0 && pData[i + 1] == 0)
                {
                    break;
                }
            }
            i -= mark;
            name.Append(Encoding.Unicode.GetString(pData, mark, i));

            mark += i + 2;
            // The 16 date bytes must fit after the name terminator, and this check also catches a
            // name that ran to the end of the data.
            if (mark + pDates.Length * 8 > iDataLen)
            {
                throw new InvalidOperationException("Invalid ticket data.");
            }
            Buffer.BlockCopy(pData, mark, pDates, 0, pDates.Length * 8);

            mark += pDates.Length * 8;
            i = mark;

            // User data is read the same way; without a terminator, the rest of the data is taken.
            for (; i + 1 < iDataLen; i += 2)
            {
                if (pData[i] == 0 && pData[i + 1] == 0)
                {
                    break;
                }
            }
            i -= mark;
            data.Append(Encoding.Unicode.GetString(pData, mark, i));
        }

        /// <summary>
        /// Splits the input into [data][mac], where the MAC is the trailing HashSize bytes,
        /// recomputes the HMAC over data, and returns data only if the two match.
        /// </summary>
        private static byte[] _validateData(byte[] buffer)
        {
            if (buffer == null || buffer.Length < Authentication.Config.HashSize)
            {
                throw new InvalidOperationException("Invalid ticket data.");
            }
            byte[] data = new byte[buffer.Length - Authentication.Config.HashSize];
            byte[] hash = new byte[Authentication.Config.HashSize];
            Buffer.BlockCopy(buffer, 0, data, 0, buffer.Length - Authentication.Config.HashSize);

            Buffer.BlockCopy(buffer, buffer.Length - Authentication.Config.HashSize, hash, 0, Authentication.Config.HashSize);
            byte[] computed = Authentication.Config.ComputeHash(data);
            if (hash != null &&
                hash.Length != computed.Length)
            {
                throw new InvalidOperationException("hash length mismatch.");
            }
            else
            {
                // Every byte is XOR-compared and the differences are ORed together with no early
                // exit, so the loop's running time does not depend on where the first mismatch is.
                int diff = 0;
                for (int i = 0; i < Authentication.Config.HashSize; i++)
                {
                    diff |= hash[i] ^ computed[i];
                }
                if (diff != 0)
                {
                    throw new InvalidOperationException("Invalid Hash. Data has been tampered with.");
                }
            }
            return data;
        }

        /// <summary>
        /// Encrypt the authentication ticket.
        /// </summary>
        /// <param name="ticket"></param>
        /// <returns></returns>
        public static string Encrypt(AuthenticationTicket ticket)
        {
            if (ticket == null)
            {
                throw new ArgumentNullException("ticket");
            }

            // The salted blob is what the HMAC covers.
            byte[] ticketData = _makeTicketIntoBinaryBlob(ticket);
            if (ticketData == null)
            {
                return null;
            }

            byte[] hash = Authentication.Config.ComputeHash(ticketData);
            if (hash == null)
            {
                return null;
            }
            // The layout before encryption is [blob][mac]. Example: a 49-byte blob plus a 20-byte
            // SHA1 MAC is 69 bytes. That pads to 80 under AES, and with a 16-byte IV gives 96
            // bytes, which is 128 base64 characters.
            byte[] final = new byte[hash.Length + ticketData.Length];
            Buffer.BlockCopy(ticketData, 0, final, 0, ticketData.Length);
            Buffer.BlockCopy(hash, 0, final, ticketData.Length, hash.Length);

            ticketData = final;

            byte[] encryptedTicketData = Authentication.Config.EncryptOrDecryptData(false, ticketData);

            return Convert.ToBase64String(encryptedTicketData);
        }
        /// <summary>
        /// Decrypt the encrypted ticket.
        /// </summary>
        /// <param name="encryptedTicket"></param>
        /// <returns></returns>
        public static AuthenticationTicket Decrypt(string encryptedTicket)
        {
            // An empty string is rejected with ArgumentNullException, the same as null.
            if (String.IsNullOrEmpty(encryptedTicket))
            {
                throw new ArgumentNullException("encryptedTicket");
            }

            byte[] blob = Convert.FromBase64String(encryptedTicket);
            if (blob == null)
            {
                return null;
            }

            byte[] data;
            try
            {
                // Decryption must come before validation, because the MAC sits inside the
                // ciphertext.
                byte[] ticketData = Authentication.Config.EncryptOrDecryptData(true, blob);
                data = _validateData(ticketData);
            }
            catch (CryptographicException)
            {
                // Bad padding or a bad key reports the same message as a MAC mismatch.
                // InvalidOperationExceptions from the size and hash checks pass through unchanged.
                throw new InvalidOperationException("Invalid Hash. Data has been tampered with.");
            }

            int iDateLen = data.Length;
            // The parse length and the StringBuilder capacity are capped at 4096.
            int maxStringLen = (iDateLen > _MAX_TICKET_SIZE ? _MAX_TICKET_SIZE : iDateLen);

            byte[] version = new byte[1];
            long[] dates = new long[2];

            StringBuilder name = new StringBuilder(maxStringLen);
            StringBuilder userData = new StringBuilder(maxStringLen);

            byte[] id = new byte[_GUID_SIZE];
            _parseTicket(data, maxStringLen, id, name, userData, version, dates);

            // FromFileTime returns local times. The ticket is returned even if its expiry has
            // passed, so callers must check Expired.
            return new AuthenticationTicket(version[0], new Guid(id), name.ToString(), DateTime.FromFileTime(dates[0]), DateTime.FromFileTime(dates[1]), userData.ToString());
        }
    };
}
