/*
 * Checks the library's MD5, DES and RSA helpers. MD5 returns Base64 text, and DES decrypts only
 * with the key it was encrypted with. An RSA signature made with the private key verifies with the
 * public key until the data changes.
 */
using System.Security.Cryptography;
using System.Text;
using Torravio.Common.Cryptography;
using Xunit;

namespace Printery.Tests.Foundation
{
    public class CryptographyTests
    {
        [Fact]
        public void Md5HashIsBase64OfTheDigest()
        {
            Assert.Equal("XrY7u+Ae7tCTyyK7j1rNww==", Torravio.Common.Cryptography.MD5.ComputeHash("hello world"));
        }

        [Fact]
        public void DesRoundTripsWithTheKeyAndFailsWithAnother()
        {
            string secret = Torravio.Common.Cryptography.DES.Encrypt("印刷 quote 42", "abcdefgh-key");
            // Decrypting with only the first 8 characters of the key succeeds, so characters past
            // the eighth do not change the result.
            Assert.Equal("印刷 quote 42", Torravio.Common.Cryptography.DES.Decrypt(secret, "abcdefgh"));
            Assert.NotEqual("印刷 quote 42", Torravio.Common.Cryptography.DES.Decrypt(secret, "hgfedcba"));
        }

        [Fact]
        public void RsaSignatureVerifiesAndATamperedOneIsRefused()
        {
            var key = new RSACryptoServiceProvider(1024);
            byte[] data = Encoding.UTF8.GetBytes("licence data");
            string signature = Torravio.Common.Cryptography.RSA.Signature(key.ToXmlString(true), data);
            Assert.True(Torravio.Common.Cryptography.RSA.VerifySignature(key.ToXmlString(false), signature, data));
            // Flipping the lowest bit of the first byte is enough to make verification fail.
            data[0] ^= 1;
            Assert.False(Torravio.Common.Cryptography.RSA.VerifySignature(key.ToXmlString(false), signature, data));
        }
    }
}
