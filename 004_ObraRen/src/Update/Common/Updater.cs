using System.Diagnostics;
using System.Net;
using System.Text;
using System.Xml.Serialization;
using Printery.Configuration;
using Torravio.Common.Xml;

namespace Update.Common
{
    /// <summary>
    /// Read from the server's UpdateInfo XML; NeedUpdate tells whether it differs from the running program.
    /// </summary>
    [XmlRoot("UpdateInfo")]
    public class UpdateConfig : UpdateInfo
    {
        public bool NeedUpdate { get; set; }
    }

    public static class Updater
    {
        /// <summary>
        /// The running program's version is the one built into Printery.Configuration.
        /// </summary>
        public static UpdateConfig LoadCurrentVersion()
        {
            return new UpdateConfig { Version = Config.Version };
        }

        /// <summary>
        /// Asks {Config.UpdateUrl}/version for the newest published version.
        /// </summary>
        public static UpdateConfig CheckVersion()
        {
            UpdateConfig config = Get(Config.UpdateUrl + "/version").DeSerialize<UpdateConfig>();
            config.NeedUpdate = config.Version != LoadCurrentVersion().Version;
            return config;
        }

        /// <summary>
        /// Starts the updater (ObraRen.exe, beside the program); the caller then shuts down.
        /// </summary>
        public static void StartUpdate()
        {
            Process.Start(typeof(Updater).Assembly.Location);
        }

        internal static string Get(string url)
        {
            try
            {
                using (WebClient client = new WebClient { Encoding = Encoding.UTF8 })
                    return client.DownloadString(url);
            }
            catch (WebException ex)
            {
                throw new ConnectionFailException(ex.Message, ex);
            }
        }
    }
}
