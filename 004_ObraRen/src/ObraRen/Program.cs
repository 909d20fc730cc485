/*
 * Entry point of an updater that either publishes a version or installs the newest one. Given the
 * publish arguments, it uploads every file in the backup folder and exits with the number of
 * failures. Otherwise it shows UpdateForm, whose worker thread calls Upgrade: it gets the newest
 * version number and its file list from the server, downloads every file, copies them over the
 * program folder, then starts the configured program. Server, product, folders and program name
 * all come from update.xml, which is read again on each access.
 */
using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Web;
using System.Windows.Forms;
using ObraRen.Update;
using SmartDeviceProject3.Common;
using Torravio.Common.Xml;
using Update.Common;
using UpdateTool.Common;

namespace ObraRen
{
    /// <summary>
    /// "ObraRen.exe" updates the program it sits beside; "ObraRen.exe publish version [describe]"
    /// uploads the files under BackupPath as that version. Both read update.xml (see Config).
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Windows Forms needs a single-threaded apartment for the window.
        /// </summary>
        [STAThread]
        public static int Main(string[] args)
        {
            // This is an exact, case-sensitive match on the first argument; anything else,
            // including no arguments at all, opens the update window.
            if (args.Length > 0 && args[0] == "publish")
            {
                // The failure count from Publish becomes the exit code, so 0 means every file was
                // uploaded; a missing describe is sent as an empty string.
                if (args.Length > 1)
                    return Publish(args[1], args.Length > 2 ? args[2] : "");
                Console.Error.WriteLine("用法：ObraRen.exe publish 版本 [说明]");
                // Exit code 1 when no version is given.
                return 1;
            }
            Application.Run(new UpdateForm());
            return 0;
        }

        /// <summary>
        /// Returns the number of files that failed to upload.
        /// </summary>
        public static int Publish(string version, string describe)
        {
            int failed = 0;
            // AllDirectories also takes files in subfolders; an empty folder uploads nothing and
            // returns 0.
            foreach (string file in Directory.GetFiles(Config.BackupPath, "*", SearchOption.AllDirectories))
            {
                FileUploader uploader = new FileUploader(file);
                uploader.RetrialDownload += (s, e) => Console.WriteLine(e.Message);
                // Each file is sent separately with the same URL-encoded version and describe as
                // extra form fields.
                uploader.StartUpload(Config.Url + "/upload", new NameValueCollection
                    { { "version", HttpUtility.UrlEncode(version) }, { "describe", HttpUtility.UrlEncode(describe) } });
                Console.WriteLine(uploader.HasError ? uploader.Error : "已上传 " + file);
                if (uploader.HasError)
                    failed++;
            }
            return failed;
        }

        /// <summary>
        /// Downloads every file of the newest version into the update folder, then copies them over
        /// the program's files and starts ExecuteAssembly. A failed download throws and replaces nothing.
        /// </summary>
        public static Process Upgrade(Action<Downloader> watch)
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            // Config.Url is Server/Product, so each request goes to the product's own path.
            string version = Updater.Get(Config.Url + "/version").DeSerialize<UpdateInfo>().Version;
            // The server lists one file name per line; blank entries, such as one after a trailing
            // newline, are dropped.
            string[] names = Updater.Get(Config.Url + "/files?version=" + HttpUtility.UrlEncode(version))
                .Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string name in names)
            {
                Downloader downloader = new Downloader(name, version);
                // watch runs before StartDown, so the caller's handlers are attached before the
                // download begins.
                watch(downloader);
                downloader.StartDown();
                if (downloader.HasError)
                    throw new Exception(downloader.Error);
            }
            foreach (string name in names)
            {
                // Names may include subfolders, so the folder is created first; existing files are
                // overwritten.
                string target = Path.Combine(dir, name);
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(Path.Combine(Config.UpdateDirectory, name), target, true);
            }
            // The program starts with its own folder as the working directory; the Process is
            // returned without waiting on it.
            return Process.Start(new ProcessStartInfo(Path.Combine(dir, Config.Current.ExecuteAssembly)) { UseShellExecute = false, WorkingDirectory = dir });
        }
    }

    /// <summary>
    /// Shows the download's progress and its retry countdown; closes once the program is started.
    /// </summary>
    public class UpdateForm : Form
    {
        private readonly ProgressBar bar = new ProgressBar { Dock = DockStyle.Top };
        private readonly Label label = new Label { Dock = DockStyle.Fill };

        public UpdateForm()
        {
            Text = Config.Current.WindowTitle;
            Width = 420;
            Height = 110;
            Controls.Add(label);
            Controls.Add(bar);
            // Work starts only once the window is shown. It runs on a background thread so the
            // window stays responsive, and so the thread cannot keep the process alive after the
            // window closes.
            Shown += (s, e) => new Thread(Run) { IsBackground = true }.Start();
        }

        private void Run()
        {
            try
            {
                Program.Upgrade(d =>
                {
                    // Upgrade runs on the worker thread, so every control update is posted to the
                    // UI thread through BeginInvoke.
                    d.PercentChanged += (s, e) => BeginInvoke(new Action(() => { bar.Value = d.Percent; label.Text = "正在下载：" + d.FileName; }));
                    d.RetrialDownload += (s, e) => BeginInvoke(new Action(() => label.Text = e.Message));
                });
                // The window closes only after the program has been started; on any failure the
                // message stays in the label and the window stays open.
                BeginInvoke(new Action(Close));
            }
            catch (Exception ex)
            {
                BeginInvoke(new Action(() => label.Text = ex.Message));
            }
        }
    }
}
