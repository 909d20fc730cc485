/*
 * Encrypts a string with DES and returns the result as Base64, and reverses that. The first 8
 * characters of the key string serve as both the DES key and the IV, so both methods must get the
 * same key to round-trip.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace Torravio.Common.Cryptography
{
    public class DES
    {
        public static string Encrypt(string str, string key)
        {
            using (MemoryStream mStream = new MemoryStream())
            {
                DESCryptoServiceProvider provider = new DESCryptoServiceProvider();
                // The key needs at least 8 characters, and those 8 must encode to exactly 8 UTF-8
                // bytes, the DES key size. Non-ASCII characters here make creating the encryptor
                // throw.
                byte[] Keys = Encoding.UTF8.GetBytes(key.Substring(0, 8));
                byte[] data;
                using (CryptoStream cStream = new CryptoStream(mStream, provider.CreateEncryptor(Keys, Keys), CryptoStreamMode.Write))
                {
                    data = Encoding.UTF8.GetBytes(str);
                    cStream.Write(data, 0, data.Length);
                    // Closing the writer closes the crypto stream, which writes the final padded
                    // block into mStream; reading mStream before this would miss that block.
                    using (StreamWriter writer = new StreamWriter(cStream)) { writer.Close(); }
                }
                // ToArray still returns the bytes even though mStream was closed together with the
                // crypto stream.
                byte[] dataout = mStream.ToArray();
                //使用base64编码返回加密后的数据
                return Convert.ToBase64String(dataout);
            }
        }
        public static string Decrypt(string str, string key)
        {
            try
            {
                byte[] data = Convert.FromBase64String(str);
                using (MemoryStream mStream = new MemoryStream(data))
                {
                    byte[] Keys = Encoding.UTF8.GetBytes(key.Substring(0, 8));
                    DESCryptoServiceProvider provider = new DESCryptoServiceProvider();
                    using (CryptoStream cStream = new CryptoStream(mStream, provider.CreateDecryptor(Keys, Keys), CryptoStreamMode.Read))
                    {
                        using (StreamReader reader = new StreamReader(cStream))
                        {
                            return reader.ReadToEnd();
                        }
                    }
                }
            }
            catch
            {
                // Any failure returns an empty string, so the caller cannot tell failure from an
                // encrypted empty string. This covers a key shorter than 8 characters, invalid
                // Base64, a wrong key and bad padding.
                return "";
            }
        }
    }
}
