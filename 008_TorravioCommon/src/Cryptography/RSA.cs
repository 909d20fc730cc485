/*
 * Wraps RSACryptoServiceProvider for PKCS#1 v1.5 encryption and for SHA-1 PKCS#1 signatures. Keys
 * are passed as RSA XML key strings, and each call builds a fresh provider from the given key.
 */
using System;
using System.Security.Cryptography;

namespace Torravio.Common.Cryptography
{
    public class RSA
    {
        public static byte[] Encrypt(string publicKey, byte[] data)
        {
            // Passing false to Encrypt selects PKCS#1 v1.5 padding rather than OAEP. Data is then
            // limited to the key size in bytes minus 11, for example 117 bytes with a 1024-bit
            // key.
            RSACryptoServiceProvider rsaProvider = new RSACryptoServiceProvider();
            // Import the RSA Key information.
            rsaProvider.FromXmlString(publicKey);
            //加密后的字节
            byte[] encryptedData = rsaProvider.Encrypt(data, false);
            return encryptedData;
        }
        public static byte[] Decrypt(string privateKey, byte[] data)
        {
            // The XML must contain the private parameters; with a public-only key, Decrypt throws.
            RSACryptoServiceProvider rsaProvider = new RSACryptoServiceProvider();
            // Import the RSA Key information.
            rsaProvider.FromXmlString(privateKey);
            //解密后的字节
            byte[] decryptData = rsaProvider.Decrypt(data, false);
            return decryptData;
        }
        public static string Signature(string privateKey, byte[] data)
        {
            //创建一个 RSA 对象
            RSACryptoServiceProvider rsaProvider = new RSACryptoServiceProvider();
            //从 XML 字符串中设置 RSA 对象   
            rsaProvider.FromXmlString(privateKey);
            RSAPKCS1SignatureFormatter rsaFormatter = new RSAPKCS1SignatureFormatter(rsaProvider);
            //设置签名的算法为 SHA1
            rsaFormatter.SetHashAlgorithm("SHA1");
            //创建一个哈希算法
            SHA1Managed hash = new SHA1Managed();
            // The formatter signs a precomputed digest, so the data is hashed here with the same
            // SHA-1 named above. VerifySignature must hash the same way for signatures to check
            // out.
            byte[] hashbyte = hash.ComputeHash(data);
            //生成签名
            byte[] inArray = rsaFormatter.CreateSignature(hashbyte);
            return Convert.ToBase64String(inArray);
        }
        /// <summary> 验证签名 </summary>
        public static bool VerifySignature(string publicKey, string signString, byte[] data)
        {
            RSACryptoServiceProvider rsaProvider = new RSACryptoServiceProvider();
            rsaProvider.FromXmlString(publicKey);
            RSAPKCS1SignatureDeformatter f = new RSAPKCS1SignatureDeformatter(rsaProvider);
            f.SetHashAlgorithm("SHA1");
            // rgbHash receives the decoded signature bytes and hashbyte the SHA-1 digest of data;
            // the deformatter checks one against the other. A signString that is not valid Base64
            // throws instead of returning false.
            byte[] rgbHash = Convert.FromBase64String(signString);
            SHA1Managed hash = new SHA1Managed();
            byte[] hashbyte = hash.ComputeHash(data);
            return f.VerifySignature(hashbyte, rgbHash);
        }
    }
}
