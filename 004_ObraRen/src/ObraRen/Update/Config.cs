using System;
using System.IO;
using Torravio.Common.Xml;

namespace ObraRen.Update
{
    /// <summary>
    /// The updater's settings, read from update.xml beside the exe each time they are asked for.
    /// The server keeps each product under Server/Product.
    /// </summary>
    public static class Config
    {
        public static ConfigInternal Current
        {
            get { return XmlSerializeUtils.Load<ConfigInternal>(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "update.xml")); }
        }

        public static string Url
        {
            get { ConfigInternal c = Current; return c.Server.TrimEnd('/') + "/" + c.Product; }
        }

        public static string DownUrl { get { return Url + "/down"; } }

        public static string UpdateDirectory { get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "update"); } }

        public static string BackupPath { get { return Current.BackupPath; } }
    }
}
