// Replacement for the payment gateway's own cipher library (not on any registry): only the members
// the kit calls, written from its callers. Real AES (CBC, PKCS7) and SHA-1 from .NET's
// System.Security.Cryptography; the key and IV are the bytes of the merchant's strings.
using System;
using System.Security.Cryptography;
using System.Text;

namespace TPSLAESSecurityCipher_Core
{
    public static class TPSLAESSecurity
    {
        /// <summary>Encrypts text; the cipher text comes back as Base64.</summary>
        public static string AESEncrypt(string text, string iv, string key)
        {
            return Convert.ToBase64String(Encrypt(text, Encoding.UTF8.GetBytes(iv), Encoding.UTF8.GetBytes(key)));
        }

        /// <summary>Inverts AESEncrypt; throws on what is not Base64 or does not decrypt.</summary>
        public static string AESDecrypt(string text, string iv, string key)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = Encoding.UTF8.GetBytes(key);
                byte[] plain = aes.DecryptCbc(Convert.FromBase64String(text), Encoding.UTF8.GetBytes(iv));
                return Encoding.UTF8.GetString(plain);
            }
        }

        /// <summary>Encrypts text; the cipher text comes back as hex.</summary>
        public static string AESEncryptHx(string text, byte[] iv, byte[] key)
        {
            return GenericCheckSums.ToHexStr(Encrypt(text, iv, key));
        }

        private static byte[] Encrypt(string text, byte[] iv, byte[] key)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = key;
                return aes.EncryptCbc(Encoding.UTF8.GetBytes(text), iv);
            }
        }
    }

    public static class GenericCheckSums
    {
        public static byte[] getSHA1DigestStringMS(string text)
        {
            return SHA1.HashData(Encoding.UTF8.GetBytes(text));
        }

        public static string ToHexStr(byte[] bytes)
        {
            return Convert.ToHexString(bytes);
        }
    }
}
