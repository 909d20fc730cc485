/*
 * Plain data holder that XmlSerializer maps to and from an XML root element named Config, one
 * child element per string property.
 */
using System.Xml.Serialization;

namespace ObraRen.Update
{
    [XmlRoot("Config")]
    public class ConfigInternal
    {
        public string Server { get; set; }

        public string ExecuteAssembly { get; set; }

        public string WindowTitle { get; set; }

        public string BackupPath { get; set; }

        public string Product { get; set; }
    }
}
