using System;
using System.Security.Cryptography;
using System.Text;

namespace Template.Helpers
{
    /// <summary>
    /// Save-file encryption: AES-CBC with a key derived from the password and salt (PBKDF2), the
    /// 16-character initial vector, and Base64 text.
    /// </summary>
    public static class AES
    {
        private const int iterations = 1000;

        public static string Encrypt(string plainText, string password, string salt, string initialVector)
        {
            using (Aes aes = Create(password, salt, initialVector))
            {
                byte[] plain = Encoding.UTF8.GetBytes(plainText);
                return Convert.ToBase64String(aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length));
            }
        }

        /// <summary>Throws CryptographicException when the password, salt or vector do not match.</summary>
        public static string Decrypt(string cipherText, string password, string salt, string initialVector)
        {
            using (Aes aes = Create(password, salt, initialVector))
            {
                byte[] cipher = Convert.FromBase64String(cipherText);
                return Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(cipher, 0, cipher.Length));
            }
        }

        private static Aes Create(string password, string salt, string initialVector)
        {
            Aes aes = Aes.Create();
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            aes.Key = Rfc2898DeriveBytes.Pbkdf2(password, Encoding.UTF8.GetBytes(salt), iterations, HashAlgorithmName.SHA256, 32);
            aes.IV = Encoding.ASCII.GetBytes(initialVector);
            return aes;
        }
    }
}
