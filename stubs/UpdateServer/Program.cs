// Stand-in for the vendor's update server (the real one can't be had), for runs and tests on this
// machine. Usage: mono UpdateServer.exe <port> [folder]. It listens on http://127.0.0.1:<port>/ and
// keeps what is published under folder (default "updates"), one subfolder per product path, e.g.
// /update/free/ is kept in folder/update/free/:
//   POST {product}/upload?version=V&describe=D  FileUploader's multipart upload; saves V/<filename>,
//                                               makes V the newest version, answers "1"
//   GET  {product}/version                      the newest version as UpdateInfo XML
//   GET  {product}/files?version=V              the names of V's files, one a line
//   GET  {product}/down?name=N&version=V&mac=M  the file N of version V (Downloader)
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using Update.Common;

namespace UpdateServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string root = Path.GetFullPath(args.Length > 1 ? args[1] : "updates");
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + args[0] + "/");
            listener.Start();
            Console.WriteLine("Update server on http://127.0.0.1:{0}/, files in {1}", args[0], root);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                try
                {
                    Handle(context, root);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                    context.Response.StatusCode = 404;
                }
                context.Response.Close();
            }
        }

        private static void Handle(HttpListenerContext context, string root)
        {
            HttpListenerRequest request = context.Request;
            string path = request.Url.AbsolutePath.Trim('/');
            string product = Path.Combine(root, Path.GetDirectoryName(path));
            string version = Path.Combine(product, request.QueryString["version"] ?? "");
            Console.WriteLine("{0} {1}", request.HttpMethod, request.Url.PathAndQuery);
            switch (Path.GetFileName(path))
            {
                case "upload":
                    Upload(request, version);
                    using (FileStream fs = File.Create(Path.Combine(product, "version.xml")))
                        new XmlSerializer(typeof(UpdateInfo)).Serialize(fs, new UpdateInfo { Version = request.QueryString["version"], Describe = request.QueryString["describe"] });
                    Write(context, Encoding.UTF8.GetBytes("1"));
                    break;
                case "version":
                    Write(context, File.ReadAllBytes(Path.Combine(product, "version.xml")));
                    break;
                case "files":
                    Write(context, Encoding.UTF8.GetBytes(string.Join("\n", Directory.GetFiles(version, "*", SearchOption.AllDirectories)
                        .Select(f => f.Substring(version.Length + 1).Replace('\\', '/')))));
                    break;
                case "down":
                    Write(context, File.ReadAllBytes(Path.Combine(version, request.QueryString["name"])));
                    break;
                default:
                    throw new Exception("unknown request");
            }
        }

        /// <summary>
        /// One part: a header with filename="…", a blank line, the file, then "\r\n--boundary".
        /// </summary>
        private static void Upload(HttpListenerRequest request, string version)
        {
            MemoryStream body = new MemoryStream();
            request.InputStream.CopyTo(body);
            byte[] data = body.ToArray();
            string boundary = "\r\n--" + request.ContentType.Substring(request.ContentType.IndexOf("boundary=") + 9);
            int start = IndexOf(data, Encoding.ASCII.GetBytes("\r\n\r\n"), 0) + 4;
            int end = IndexOf(data, Encoding.ASCII.GetBytes(boundary), start);
            string header = Encoding.UTF8.GetString(data, 0, start);
            string name = Regex.Match(header, "filename=\"(.*?)\"").Groups[1].Value.Replace('\\', '/').TrimStart('/');
            string file = Path.Combine(version, name);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            using (FileStream fs = File.Create(file))
                fs.Write(data, start, end - start);
        }

        private static int IndexOf(byte[] data, byte[] part, int from)
        {
            for (int i = from; i <= data.Length - part.Length; i++)
            {
                int j = 0;
                while (j < part.Length && data[i + j] == part[j])
                    j++;
                if (j == part.Length)
                    return i;
            }
            return -1;
        }

        private static void Write(HttpListenerContext context, byte[] bytes)
        {
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        }
    }
}
