using System;
using System.Security.Cryptography;
using System.Text;

namespace Security
{
    /// <summary>
    /// Encrypts the stored coin values of the save data: AES (Rijndael with 128-bit blocks) in CBC
    /// mode with the project's key and IV, as base64 text, which never holds a '-' and is never
    /// all digits, so it is told apart from a plain number.
    /// </summary>
    public static class SecureData
    {
        private static readonly byte[] Key = Encoding.ASCII.GetBytes("Kitchen.SaveData.Coins.Key.2018!");
        private static readonly byte[] IV = Encoding.ASCII.GetBytes("Kitchen.Coins.IV");

        public static string EncryptRijndael(string text)
        {
            using (Aes aes = create())
            {
                byte[] plain = Encoding.UTF8.GetBytes(text);
                return Convert.ToBase64String(aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length));
            }
        }

        public static string DecryptRijndael(string encrypted)
        {
            using (Aes aes = create())
            {
                byte[] cipher = Convert.FromBase64String(encrypted);
                return Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(cipher, 0, cipher.Length));
            }
        }

        private static Aes create()
        {
            Aes aes = Aes.Create();
            aes.Key = Key;
            aes.IV = IV;
            return aes;
        }
    }
}
