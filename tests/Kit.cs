/*
 * Wraps the kit's SendRequest overloads around fixed merchant data, so a test changes one argument
 * and keeps the rest. It also undoes what the kit produces. ForwardRequest takes the encData out
 * of a forward URL, decrypts it with Key and Iv, and checks its SHA-1 hash through Hashed.
 * DecryptHex removes the hex-encoded layers of card and IMPS details. Key and Iv must equal the
 * shipped key file's values, because output from the key-file path is decrypted with these
 * constants. The assembly attribute stops tests from running in parallel, so one test's change of
 * current folder can't reach another test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using DotNetIntegrationKit_Core;
using TPSLAESSecurityCipher_Core;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DotNetIntegrationKit_Core.Tests
{
    // Calls the kit the way a merchant's code does, with the shipped appsettings.json,
    // ErrorMessage.property and Merchant.property in the test's output folder.
    static class Kit
    {
        /// <summary>
        /// Both strings are 16 UTF-8 bytes, which gives an AES-128 key and the 16-byte IV that CBC
        /// needs.
        /// </summary>
        public const string Key = "1234567890123456";
        public const string Iv = "6543210987654321";
        public const string KeyFile = "Merchant.property";
        /// <summary>
        /// Uses dd-MM-yyyy, the format the kit accepts; a yyyy-MM-dd date gets ERROR035.
        /// </summary>
        public static readonly string Today = DateTime.Now.ToString("dd-MM-yyyy");

        /// <summary>
        /// A null date falls back to Today; the default tpslTxnId of NA is what the S status test
        /// overrides to reach ERROR066.
        /// </summary>
        public static string T17(RequestURL kit, string type = "T", string amount = "10.00", string date = null, string keyFile = KeyFile, string txnRef = "ORD1", string tpslTxnId = "NA")
        {
            return kit.SendRequest(type, "L1234", txnRef, "itc1", amount, "INR", "CUST9", "https://shop.example/back", "", tpslTxnId,
                "FIRST_10.00_0.0", date ?? Today, "a@b.example", "9876543210", "", "Asha", keyFile);
        }

        public static string T20(RequestURL kit, string type = "T", string accountNo = "12345", string key = Key, string iv = Iv, string txnRef = "ORD1", string tpslTxnId = "NA", string cardId = "55")
        {
            return kit.SendRequest(type, "L1234", txnRef, "itc1", "10.00", "INR", "CUST9", "https://shop.example/back", "", tpslTxnId,
                "FIRST_10.00_0.0", Today, "a@b.example", "9876543210", "", "Asha", cardId, accountNo, key, iv);
        }

        public static string Card25(RequestURL kit, string cardNumber = "4111111111111111", string customerId = "CUST9")
        {
            return kit.SendRequest("TWC", "L1234", "ORD1", "itc1", "10.00", "INR", customerId, "https://shop.example/back", "", "NA",
                "FIRST_10.00_0.0", Today, "a@b.example", "9876543210", "", "Asha", "Asha Rao", cardNumber, "12", "2030", "123", "NA", "NA", Key, Iv);
        }

        // The plain request inside a forward URL's encData, after checking its hash.
        public static Dictionary<string, string> ForwardRequest(string forwardUrl)
        {
            // Takes everything after the first "encData=". The part before the last '|' is
            // URL-encoded Base64 cipher text, and the merchant code L1234 follows it, closed by
            // '~'.
            string enc = forwardUrl.Substring(forwardUrl.IndexOf("encData=") + "encData=".Length);
            Assert.EndsWith("|L1234~", enc);
            return Hashed(TPSLAESSecurity.AESDecrypt(HttpUtility.UrlDecode(enc.Substring(0, enc.LastIndexOf('|'))), Iv, Key));
        }

        public static Dictionary<string, string> Hashed(string plain)
        {
            // The check at > 0 requires fields before the hash. Using the last "|hash=" means a
            // field value containing that text can't split the body early.
            int at = plain.LastIndexOf("|hash=");
            Assert.True(at > 0, plain);
            string body = plain.Substring(0, at);
            Assert.Equal(Sha1(body), plain.Substring(at + "|hash=".Length));
            // Splits each field at its first '=', so "a=b=c" gives the key a and the value b=c. A
            // repeated key throws in ToDictionary.
            return body.Split('|').ToDictionary(f => f.Split('=')[0], f => f.Substring(f.IndexOf('=') + 1));
        }

        public static string Sha1(string text)
        {
            // Convert.ToHexString gives upper-case hex, the same form as the cipher library's
            // ToHexStr, so the string comparison in Hashed is exact.
            return Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(text)));
        }

        public static string Encrypt(string text)
        {
            return TPSLAESSecurity.AESEncrypt(text, Iv, Key);
        }

        /// <summary>
        /// Reverses AESEncryptHx with Key and Iv. Tests call it twice because the kit encrypts card
        /// and IMPS details twice.
        /// </summary>
        public static string DecryptHex(string hex)
        {
            using Aes aes = Aes.Create();
            aes.Key = Encoding.UTF8.GetBytes(Key);
            return Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromHexString(hex), Encoding.UTF8.GetBytes(Iv)));
        }

        public static string Message(string code)
        {
            // Matching on code plus "=" keeps ERROR003 from picking up a line such as ERROR0030.
            // First throws when the code is absent.
            return File.ReadLines("ErrorMessage.property").First(l => l.StartsWith(code + "=")).Substring(code.Length + 1);
        }
    }
}
