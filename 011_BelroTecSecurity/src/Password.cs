using System;
using System.Security.Cryptography;
using System.Text;

namespace BelroTec.Security
{
    /// <summary>
    /// A password with its salt; the salted hash is what is stored.
    /// </summary>
    public sealed class Password
    {
        private readonly string _password;
        private readonly int _salt;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="password">The clear text password.</param>
        /// <param name="salt">The salt.</param>
        public Password(string password, int salt)
        {
            if (password == null)
            {
                throw new ArgumentNullException("password");
            }
            _password = password;
            _salt = salt;
        }

        /// <summary>
        /// Creates a random salt.
        /// </summary>
        public static int CreateRandomSalt()
        {
            byte[] saltBytes = new byte[4];
            new RNGCryptoServiceProvider().GetBytes(saltBytes);
            return BitConverter.ToInt32(saltBytes, 0);
        }

        /// <summary>
        /// Computes the SHA1 hash of the salt followed by the password, in base 64.
        /// </summary>
        public string ComputeSaltedHash()
        {
            byte[] passwordBytes = Encoding.UTF8.GetBytes(_password);
            byte[] data = new byte[4 + passwordBytes.Length];
            Buffer.BlockCopy(BitConverter.GetBytes(_salt), 0, data, 0, 4);
            Buffer.BlockCopy(passwordBytes, 0, data, 4, passwordBytes.Length);
            using (SHA1 sha1 = SHA1.Create())
            {
                return Convert.ToBase64String(sha1.ComputeHash(data));
            }
        }
    };
}
