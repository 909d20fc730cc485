/*
 * Uploads one local file to an HTTP endpoint as a multipart/form-data POST, making at most two
 * attempts and reporting progress, the retry countdown and completion through events. StartUpload
 * stores the URL and query parameters and calls UploadFileEx, which streams the file in chunks and
 * calls RefreshPercent after each one. UploadFileEx catches its exceptions and records the failure
 * in HasError and Error, which StartUpload reads to decide whether to retry. Whether or not an
 * attempt succeeded, FinishDownload then sets IsFinished and raises DownFinished.
 */
using System;
using System.Net;
using System.IO;
using System.Text;
using System.Collections.Specialized;
using Update;
using ObraRen.Update;
using SmartDeviceProject3.Common;
namespace UpdateTool.Common
{
    public class FileUploader
    {
        private static readonly Logger log = new Logger();
        private string Url;
        private NameValueCollection QueryString;
        public static int FailTimes { get; set; }
        public bool IsFinished { get; set; }
        public bool HasError { get; set; }
        public string Error { get; set; }
        private long FileSize { get; set; }
        public string Version { get; private set; }
        public int Percent { get; private set; }
        /// <summary>
        /// Incremented in the loop condition and never reset, so another StartUpload call on the
        /// same instance gets one attempt or none.
        /// </summary>
        public int TrialTimes { get; private set; }
        public string FileName { get; private set; }
        private string FormName { get; set; }
        public event EventHandler<RetrialEventArgs> RetrialDownload;
        public event EventHandler DownFinished;
        public event EventHandler PercentChanged;
        public FileUploader(string uploadfile)
        {
            this.FileName = uploadfile;
            
            this.FormName = "file";
        }
        /// <summary>
        /// Blocks the calling thread for the whole upload, plus roughly ten seconds of sleeps
        /// before a retry.
        /// </summary>
        public void StartUpload(string url, NameValueCollection querystring)
        {
            this.Url = url;
            this.QueryString = querystring;
            // The post-increment tests 0 and then 1, so at most two attempts run, with TrialTimes
            // 1 during the first and 2 during the retry.
            while (this.TrialTimes++ < 2)
            {
                // Only a retry clears the last attempt's flags and percentage; Error is kept so
                // the countdown can show why the retry happens.
                if (this.TrialTimes > 1)
                {
                    this.HasError = false;//clear error mark
                    this.IsFinished = false;
                    this.Percent = 0;
                    log.Error(string.Format("第{1}次尝试上传“{0}”。", this.FileName, this.TrialTimes + 1));
                    int waitTime = 10;
                    // waitTime-- > 1 runs the body nine times with waitTime 9 down to 1, so
                    // listeners see a countdown from 9 to 1 about every 1.1 seconds.
                    while(waitTime-->1)
                    {
                        System.Threading.Thread.Sleep(1000);
                        RaiseRetrialDownload(string.Format("{0} {1}秒钟后马上进行第{2}尝试", this.Error, waitTime, this.TrialTimes));
                        System.Threading.Thread.Sleep(100);
                    }
                    RaiseRetrialDownload("正在尝试上传：" + this.FileName);
                    System.Threading.Thread.Sleep(100);
                }
                UploadFileEx();
                if (!this.HasError)
                {
                    break;
                }
            }
            this.IsFinished = true;
            this.FinishDownload();
        }
        private void RaiseRetrialDownload(string msg)
        {
            if (this.RetrialDownload != null)
            {
                try
                {
                    RetrialDownload(this, new RetrialEventArgs() { Message = msg });
                }
                catch (Exception) { }
            }
        }
        private void RefreshPercent(long uploaded)
        {
            // A zero FileSize counts as complete, which also avoids dividing by zero; otherwise
            // 1024 of 4096 bytes gives 1024 * 100 / 4096 = 25, with any remainder truncated.
            if (uploaded >= this.FileSize || this.FileSize == 0)
            {
                this.Percent = 100;
            }
            else
            {
                this.Percent = (int)(uploaded * 100 / FileSize);
            }
            if (this.PercentChanged != null)
            {
                try
                {
                    this.PercentChanged(this, new EventArgs());
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                }
            }
            
        }
        /// <summary>
        /// Uses the address cached in Update.AppContext.Mac when one is set; otherwise reads it via
        /// SysInfoReader and caches it, and a failed read returns the previous value, possibly null
        /// or empty.
        /// </summary>
        private string GetMac()
        {
            if (!string.IsNullOrEmpty(Update.AppContext.Mac))
                return Update.AppContext.Mac;

            try{
                Update.AppContext.Mac = new SysInfoReader().GetMac();
            }catch(Exception){}
            return Update.AppContext.Mac;
        }
        private void FinishDownload()
        {
            this.IsFinished = true;
            if (this.DownFinished != null)
            {
                try
                {
                    this.DownFinished(this, new EventArgs());
                }
                catch (Exception) { }
            }
        }
        /// <summary>
        /// Needs Url set by StartUpload; if called before it, the null Url throws inside the try
        /// and is reported through HasError and Error.
        /// </summary>
        public void UploadFileEx()
        {
            Stream requestStream = null;
            WebResponse webResponse = null;
            try
            {
                #region 多点上传
                if ((this.FormName == null) || (FormName.Length == 0))
                {
                    FormName = "file";
                }

                // The sent filename is FileName minus its first Config.BackupPath.Length
                // characters, so FileName is expected to start with that path; a shorter one
                // throws and counts as a failed attempt.
                string strFileName = this.FileName.Substring(Config.BackupPath.Length);


                string contenttype = "application/octet-stream";

                // The suffix starts with "?" or "&" depending on whether Url already has a query,
                // then adds key=value& for each entry with values as given: keys a=1 and b=2 give
                // "?a=1&b=2&".
                string sendQueryString = "";
                if (Url.IndexOf('?') < 0)
                {
                    sendQueryString = "?";
                }
                else
                {
                    sendQueryString = "&";
                }
                if (this.QueryString != null)
                {
                    foreach (string key in this.QueryString.Keys)
                    {
                        sendQueryString += key + "=" + QueryString.Get(key) + "&";
                    }
                }

                Uri u = new Uri(Url + sendQueryString);
                string newline = "\r\n";
                string boundary = "----" + DateTime.Now.Ticks.ToString("x");
                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(u);
                httpWebRequest.ContentType = "multipart/form-data; boundary=" + boundary;
                httpWebRequest.Method = "POST";

                StringBuilder sb = new StringBuilder();
                sb.Append("--");
                sb.Append(boundary);
                sb.Append(newline);
                sb.Append("Content-Disposition: form-data; name=\"");
                sb.Append(FormName);
                sb.Append("\"; filename=\"");
                sb.Append(strFileName);
                sb.Append("\"");
                sb.Append(newline);
                sb.Append("Content-Type: ");
                sb.Append(contenttype);
                sb.Append(newline);
                sb.Append(newline);

                string paramString = sb.ToString();

                byte[] paramBytes = System.Text.Encoding.UTF8.GetBytes(paramString);
                byte[] boundaryBytes = System.Text.Encoding.ASCII.GetBytes(newline + "--" + boundary + "--" + newline);

                FileInfo fs = new FileInfo(FileName);
                this.FileSize = fs.Length;
                // ContentLength must equal the bytes written below, header plus file plus closing
                // marker; the header is UTF-8, so a non-ASCII filename is counted by its encoded
                // length.
                long contentLength = paramBytes.Length + fs.Length + boundaryBytes.Length;
                httpWebRequest.ContentLength = contentLength;
                requestStream = httpWebRequest.GetRequestStream();

                //Write out our multipart/form-data headers
                requestStream.Write(paramBytes, 0, paramBytes.Length);

                //Write out the file contents
                byte[] buffer = new byte[checked((uint)Math.Min(4096, this.FileSize))];
                // The buffer above holds min(4096, FileSize) bytes, so an empty file gets a
                // zero-length buffer, the first Read returns 0 and PercentChanged is never raised.
                int bytesRead = 0;
                long uploaded = 0;
                using (FileStream fileStream = fs.OpenRead())
                {
                    while ((bytesRead = fileStream.Read(buffer, 0, buffer.Length)) != 0)
                    {
                        requestStream.Write(buffer, 0, bytesRead);
                        uploaded += bytesRead;
                        this.RefreshPercent(uploaded);
                    }
                }

                //Write out the closing boundary
                requestStream.Write(boundaryBytes, 0, boundaryBytes.Length);

                requestStream.Close();

                webResponse = httpWebRequest.GetResponse();
                Stream stream = webResponse.GetResponseStream();
                StreamReader streamReader = new StreamReader(stream);
                string result = streamReader.ReadToEnd();
                webResponse.Close();
                // Only a trimmed body of "1" means success; any other body, an empty one included,
                // is thrown as the message and becomes Error in the catch.
                if ((result ?? "").Trim() != "1")
                    throw new Exception(result);
                #endregion

            }
            catch (Exception ex)
            {
                // Failures from file access through to the server reply end here and are not
                // rethrown, so StartUpload sees them only through HasError.
                log.Error(string.Format("上传“{0}”失败", this.FileName), ex);
                this.HasError = true;
                this.Error = string.Format("上传“{0}”失败， {1}", this.FileName, ex.Message);
                // An error status comes with its own response, which holds the connection too.
                if (ex is WebException && ((WebException)ex).Response != null) ((WebException)ex).Response.Close();
            }
            finally
            {
                if (requestStream != null) requestStream.Close();
                if (webResponse != null) webResponse.Close();
            }
        }
    }
}
