/*
 * Downloads one named file version over HTTP GET into the update directory and reports progress
 * and retry countdowns through events. StartDown is the entry point: it calls Download up to
 * twice, waits about ten seconds between attempts, and then raises DownFinished whether or not the
 * last attempt succeeded. Download stores failures in HasError and Error instead of throwing, and
 * StartDown reads HasError to decide whether to retry. The whole sequence blocks the calling
 * thread, and handlers run on it.
 */
using System;
using System.IO;
using System.Net;
using System.Web;
using ObraRen.Update;

namespace SmartDeviceProject3.Common
{


    public class Downloader
    {
        //重试提示事件及下载完成后的处理事件
        public event EventHandler<RetrialEventArgs> RetrialDownload;
        public event EventHandler DownFinished;

        //下载进度改变事件
        public event EventHandler PercentChanged;
        private static readonly Logger log = new Logger();

        //成功还是失败的标识
        public bool IsFinished { get; set; }
        public bool HasError { get; set; }

        //失败时的错误信息
        public String Error { get; set; }
        private long FileSize { get; set; }
        //下载的文件名及其更新编号
        public String FileName { get; private set; }
        public String Version { get; private set; }
        //进度情况
        public int Percent { get; private set; }

        //已经尝试了多少次
        public int TrialTimes { get; private set; }

        public Downloader(string fileName, string version)
        {
            this.FileName = fileName;
            this.Version = version;
        }

        /// <summary>
        /// 开始下载，如果下载失败，则倒计时提示后再重试一次。
        /// </summary>
        public void StartDown()
        {
            // The post-increment limits this to two passes: TrialTimes goes from 0 to 1 on the
            // first, from 1 to 2 on the second, and the third check sees 2 and stops.
            while (TrialTimes++ < 2)
            {
                // Only a retry clears the previous outcome; Error is kept so the countdown
                // messages can show why the first attempt failed.
                if (TrialTimes > 1)
                {
                    HasError = false;
                    IsFinished = false;
                    Percent = 0;
                    log.Error(string.Format("第{1}次尝试下载“{0}”。", FileName, TrialTimes + 1));
                    int time = 10;
                    // Starting at 10, the body sees 9 down to 1, so nine messages are raised about
                    // 1.1 seconds apart.
                    while (time-- > 1)
                    {
                        System.Threading.Thread.Sleep(1000);
                        RaiseRetrialDownload(Error + " " + time + "秒钟后马上进行第" + TrialTimes + "尝试");
                        System.Threading.Thread.Sleep(100);
                   }
                    RaiseRetrialDownload("正在尝试下载：" + FileName);
                    System.Threading.Thread.Sleep(100);
                }
                Download();
                // If both attempts fail, HasError stays true and Error holds the second failure,
                // so DownFinished handlers must check HasError.
                if (!HasError)
                    break;
             }
            IsFinished = true;
            FinishDownload();

        }

        private void RaiseRetrialDownload(String msg)
        {
            if (RetrialDownload != null)
            {
                // Exceptions from retry handlers are discarded so a faulty subscriber cannot stop
                // the download.
                try
                {
                    RetrialDownload(this, new RetrialEventArgs() { Message = msg });
                }
                catch (Exception)
                {


                }
            }
        }

        /// <summary>
        /// 下载文件到更新目录
        /// </summary>
        public void Download()
        {
            try
            {
                // Each value is URL-encoded so spaces or ampersands in the name or version cannot
                // break the query string.
                string reqUri =
                    string.Format("{0}?name={1}&version={2}&mac={3}",
                                  Config.DownUrl,
                                  HttpUtility.UrlEncode(FileName),
                                  HttpUtility.UrlEncode(Version),
                                  HttpUtility.UrlEncode(GetMac()));
                string downDir = Config.UpdateDirectory;
                // Rejects names that would land outside the update directory; the IOException is
                // caught below and reported like any other failure.
                string name = CombineInside(downDir, FileName);

                string path = System.IO.Path.GetDirectoryName(name);
                if (!System.IO.Directory.Exists(path))
                    System.IO.Directory.CreateDirectory(path);

                HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(reqUri);
                request.Method = "GET";
                request.Timeout = 20000;
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                // ContentLength is -1 when the server sends no length, and RefreshPercent then
                // reports 100 for every chunk.
                FileSize = response.ContentLength;

                long downedlength = 0;
                // FileMode.Create truncates any existing file, so a retry overwrites a partial
                // download. The response stream is taken first, so a file that cannot be created
                // still closes it and the connection.
                using (Stream inStream = response.GetResponseStream())
                using (FileStream outStream = new FileStream(name, FileMode.Create))
                {
                    int bytes;
                    byte[] data = new byte[1024 * 1000];
                    while ((bytes = inStream.Read(data, 0, data.Length)) > 0)
                    {
                        downedlength = downedlength + bytes;
                        outStream.Write(data, 0, bytes);
                        RefreshPercent(downedlength);
                    }
                }
                response.Close();
            }
            catch (Exception ex)
            {
                log.Error(string.Format("下载“{0}”失败", FileName), ex);
                // Every failure, from the path check to the request or disk writes, ends here, so
                // Download never throws to StartDown.
                HasError = true;
                Error = string.Format("下载“{0}”失败， {1}", FileName, ex.Message);
            }


        }

        private static string CombineInside(string baseDir, string fileName)
        {
            string root = Path.GetFullPath(string.IsNullOrEmpty(baseDir) ? "." : baseDir);
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
                root += Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(Path.Combine(root, fileName));
            if (!full.StartsWith(root, StringComparison.OrdinalIgnoreCase))
                throw new IOException(string.Format("文件“{0}”不在更新目录内", fileName));
            return full;
        }

        private void RefreshPercent(long downed)
        {
            // Zero or unknown size, or more bytes than announced, gives 100 without dividing;
            // otherwise 512000 of 2048000 bytes gives 25.
            if (downed >= FileSize || FileSize == 0)
            {
                Percent = 100;
            }
            else
            {
                Percent = (int)(downed * 100 / FileSize);
            }
            if (PercentChanged != null)
            {
                // Handler errors are logged and swallowed so the copy loop keeps going.
                try
                {
                    PercentChanged(this, new EventArgs());
                }
                catch (Exception ex)
                {

                    log.Error(ex);
                }

            }
        }

        private void FinishDownload()
        {
            IsFinished = true;
            if (DownFinished != null)
            {
                try
                {
                    DownFinished(this, new EventArgs());
                }
                catch (Exception)
                {


                }
            }
        }

        private string GetMac()
        {
            // The MAC is cached in Update.AppContext.Mac; a failed read leaves the cache unset, so
            // the next call tries again, and the request goes out with whatever value remains.
            if (!string.IsNullOrEmpty(Update.AppContext.Mac))
                return Update.AppContext.Mac;
            try
            {
                Update.AppContext.Mac = new SysInfoReader().GetMac();
            }
            catch (Exception)
            {
            }
            return Update.AppContext.Mac;

        }
    }


    public class RetrialEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

}
