/*
 * Encrypts text with AES, using the first 16 characters of the key as both key and IV, and returns
 * the ciphertext as Base64.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Calvito.Base
{
    /// <summary>
    /// 密钥加密
    /// </summary>
    public static class Base_Key
    {
        /// <summary>
        /// 以16位密钥AES加密，输出Base64
        /// </summary>
        public static string Assign_Encrypt(string key, string text)
        {
            using (Aes aes = Aes.Create())
            {
                // The same array is the IV, and AES needs a 16-byte IV, so those 16 characters
                // must encode to 16 UTF-8 bytes. With padding, 10 bytes of text become one 16-byte
                // block, or 24 Base64 characters.
                byte[] k = Encoding.UTF8.GetBytes(key.Substring(0, 16));
                byte[] data = Encoding.UTF8.GetBytes(text ?? "");
                return Convert.ToBase64String(aes.CreateEncryptor(k, k).TransformFinalBlock(data, 0, data.Length));
            }
        }
    }
}
