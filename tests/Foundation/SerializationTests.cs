/*
 * Checks the XML helpers by round-tripping a small public class through a string and through a
 * temporary file. It also covers the text file helpers and Formatter's value and size formatting.
 */
using System;
using System.IO;
using Torravio.Common;
using Torravio.Common.Xml;
using Xunit;

namespace Printery.Tests.Foundation
{
    public class SerializationTests
    {
        /// <summary>
        /// Public, with a parameterless constructor and public read-write properties, which
        /// XmlSerializer needs.
        /// </summary>
        public class Sample
        {
            public string Name { get; set; }
            public decimal Price { get; set; }
        }

        [Fact]
        public void XmlRoundTripsThroughStringAndFileAndTextReplacesTheFile()
        {
            var sample = new Sample { Name = "铜版纸", Price = 12.5m };
            Sample back = XmlSerializeUtils.Serialize(sample).DeSerialize<Sample>();
            Assert.Equal("铜版纸", back.Name);
            Assert.Equal(12.5m, back.Price);

            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            Assert.True(XmlSerializeUtils.Save(sample, file));
            Assert.Equal(12.5m, XmlSerializeUtils.Load<Sample>(file).Price);
            // Writing the short text over the XML leaves only that text in the file.
            Torravio.Common.IO.FileUtils.WriteText(file, "短", System.Text.Encoding.UTF8);
            Assert.Equal("短", Torravio.Common.IO.FileUtils.ReadText(file, System.Text.Encoding.UTF8));
            File.Delete(file);
        }

        [Fact]
        public void FormatterFormatsValuesAndSizes()
        {
            Assert.Equal("", Formatter.ToString(null));
            Assert.Equal("007", Formatter.ToString((int?)7, "000"));
            // 1536 bytes is 1536 / 1024 = 1.5 kilobytes.
            Assert.Equal("1.5K", Formatter.FormatFileSize(1536));
        }
    }
}
