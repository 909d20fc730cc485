/*
 * Runs the update chain end to end against a local HTTP update server. A shared fixture starts the
 * server on a free port, writes two files under a backup folder and publishes them as version 9.1.
 * Each test then checks the uploaded files, the version check, a full upgrade, or download retries
 * against a closed port. Settings rewrites update.xml before the publisher, the upgrade and the
 * downloader run, so its server, product and backup path are whatever was last written.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ObraRen;
using ObraRen.Update;
using SmartDeviceProject3.Common;
using Torravio.Common.Xml;
using Update.Common;
using Xunit;

namespace Printery.Tests.Updates
{
    /// <summary>
    /// Starts the stand-in update server on a free port and publishes version 9.1 with the publisher.
    /// </summary>
    public class PublishedVersion
    {
        /// <summary>
        /// A new GUID per fixture keeps each run's server and backup folders apart.
        /// </summary>
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "updates-" + Guid.NewGuid().ToString("N"));
        public readonly int Port = UpdateTests.FreePort();
        /// <summary>
        /// Return value of Publish, which the upload test expects to be 0.
        /// </summary>
        public readonly int Failed;

        public PublishedVersion()
        {
            // Everything under bak is what gets published, so these files reappear on the server
            // under update/free/9.1.
            Directory.CreateDirectory(Path.Combine(Dir, "bak", "updated", "sub"));
            File.WriteAllText(Path.Combine(Dir, "bak", "updated", "readme.txt"), "9.1");
            File.WriteAllText(Path.Combine(Dir, "bak", "updated", "sub", "data.txt"), "数据");
            // The server runs on a background thread so it does not keep the test process alive;
            // it stores uploads under Dir/server.
            new Thread(() => UpdateServer.Program.Main(new[] { Port.ToString(), Path.Combine(Dir, "server") })) { IsBackground = true }.Start();
            // Gives the server thread time to start before Publish connects to it.
            Thread.Sleep(500);
            UpdateTests.Settings(Port, Path.Combine(Dir, "bak"));
            Failed = Program.Publish("9.1", "新版本");
        }
    }

    public class UpdateTests : IClassFixture<PublishedVersion>
    {
        private readonly PublishedVersion published;

        public UpdateTests(PublishedVersion published)
        {
            this.published = published;
        }

        internal static int FreePort()
        {
            // Port 0 lets the operating system pick an unused port, which is read back and
            // released for the caller to use.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Writes the updater's update.xml; the program it starts is /bin/true.
        /// </summary>
        internal static void Settings(int port, string backupPath)
        {
            // The product name "free" matches the update/free path that the version check uses;
            // /bin/true exits with code 0, which the upgrade test checks.
            XmlSerializeUtils.Save(new ConfigInternal { Server = "http://127.0.0.1:" + port + "/update", Product = "free",
                ExecuteAssembly = "/bin/true", WindowTitle = "升级", BackupPath = backupPath },
                Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "update.xml"));
        }

        [Fact]
        public void PublisherUploadsTheFilesUnderBackupPath()
        {
            Assert.Equal(0, published.Failed);
            Assert.Equal("数据", File.ReadAllText(Path.Combine(published.Dir, "server", "update", "free", "9.1", "updated", "sub", "data.txt")));
        }

        [Fact]
        public void CheckVersionFindsThePublishedVersion()
        {
            // Points the application's update URL at the product folder on the local server.
            Printery.Configuration.Config.UpdateUrl = "http://127.0.0.1:" + published.Port + "/update/free";
            UpdateConfig config = Updater.CheckVersion();
            Assert.True(config.NeedUpdate);
            Assert.Equal("9.1", config.Version);
            Assert.Equal("新版本", config.Describe);
        }

        [Fact]
        public void UpdaterDownloadsReplacesAndStartsTheProgram()
        {
            string updated = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "updated");
            // Removes earlier output so the read at the end of the test only sees files from this
            // download.
            if (Directory.Exists(updated))
                Directory.Delete(updated, true);
            Settings(published.Port, null);
            List<int> percents = new List<int>();
            // Records Percent on every change; exactly two reports, both 100, are expected.
            Process program = Program.Upgrade(d => d.PercentChanged += (s, e) => percents.Add(d.Percent));
            Assert.True(program.WaitForExit(5000));
            Assert.Equal(0, program.ExitCode);
            Assert.Equal(new[] { 100, 100 }, percents);
            Assert.Equal("数据", File.ReadAllText(Path.Combine(updated, "sub", "data.txt")));
        }

        [Fact]
        public void WithTheServerStoppedDownloaderRetriesOnceAndReportsTheError()
        {
            // A port that was just freed has no listener, so every download attempt fails.
            Settings(FreePort(), null);
            Downloader downloader = new Downloader("readme.txt", "9.1");
            List<string> messages = new List<string>();
            downloader.RetrialDownload += (s, e) => messages.Add(e.Message);
            downloader.StartDown();
            Assert.True(downloader.HasError);
            Assert.StartsWith("下载“readme.txt”失败", downloader.Error);
            // Nine countdown messages before the second attempt and a single retry-start message
            // mean the download is retried exactly once.
            Assert.Equal(9, messages.Count(m => m.Contains("秒钟后马上进行第2尝试")));
            Assert.Single(messages, m => m.StartsWith("正在尝试下载"));
        }
    }
}
