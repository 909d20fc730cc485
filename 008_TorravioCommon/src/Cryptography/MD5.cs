/*
 * Hashes a string with MD5 after encoding it with Encoding.Default. The result is either the full
 * 16-byte digest as 24 Base64 characters or a 16-character lowercase hex string.
 */
using System;
using System.Text;
using System.Security.Cryptography;
namespace Torravio.Common.Cryptography
{
    public static class MD5
    {
        public static string ComputeHash(string str)
        {
            byte[] md5Bytes = Encoding.Default.GetBytes(str);
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            md5Bytes = md5.ComputeHash(md5Bytes);
            return Convert.ToBase64String(md5Bytes);
        }

        public static string ComputeHash16(string str)
        {
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            // Takes bytes 4 through 11 of the 16-byte digest. BitConverter formats them as
            // "AB-CD-...", so removing the dashes leaves 16 hex digits.
            string result = BitConverter.ToString(md5.ComputeHash(Encoding.Default.GetBytes(str)), 4, 8);
            result = result.Replace("-", "");
            result = result.ToLower();
            return result;
        }
    }
}
