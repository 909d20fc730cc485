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
            Assert.NotEqual(Torravio.Common.Cryptography.MD5.ComputeHash("admin" + "k1"), Torravio.Common.Cryptography.MD5.ComputeHash("admin" + "k2"));
        }
    }
}
