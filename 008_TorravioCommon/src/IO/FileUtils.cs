/*
 * Static helpers over System.IO's File, Directory and Path, most of them thin wrappers. Several
 * check for existence first, so a missing path gives 0, "" or no action instead of an exception.
 * GetDirectorySize and CopyDirectory walk subdirectories by recursion, and GetNoconflictFileName
 * uses CombinePath to probe candidate names in a folder.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;

namespace Torravio.Common.IO
{
    public class FileUtils
    {
        /// <summary>
        /// Reads and changes the process-wide working directory, which affects every relative path
        /// used afterwards in the process.
        /// </summary>
        public static string CurrentDirectory
        {
            get { return Directory.GetCurrentDirectory(); }
            set { Directory.SetCurrentDirectory(value); }
        }

        public static DateTime GetCreationTime(string path)
        {
            return File.GetCreationTime(path);
        }

        public static DateTime GetLastWriteTime(string path)
        {
            return File.GetLastWriteTime(path);
        }

        public static DateTime GetLastAccessTime(string path)
        {
            return File.GetLastAccessTime(path);
        }

        /// <summary>
        /// A missing file gives 0, the same as an empty file.
        /// </summary>
        public static long GetFileSize(string path)
        {
            if (!File.Exists(path))
                return 0;
            else
            {
                FileInfo fi = new FileInfo(path);
                return fi.Length;
            }
        }

        /// <summary>
        /// Sums GetFileSize over the files directly in path, then recurses into each subdirectory;
        /// a missing directory gives 0.
        /// </summary>
        public static long GetDirectorySize(string path)
        {
            if (!Directory.Exists(path))
                return 0;
            else
            {
                long dirSize=0;
                string[] fileSubs = Directory.GetFiles(path);
                foreach (string fSub in fileSubs)
                {
                    dirSize += GetFileSize(fSub);
                }
                string[] drSubs = Directory.GetDirectories(path);
                foreach (string drSub in drSubs)
                {
                    dirSize += GetDirectorySize(drSub);
                }
                return dirSize;
            }
        }

        public static void DeleteFile(string path)
        {
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }

        /// <summary>
        /// Non-recursive: Directory.Delete throws IOException if the directory still holds files or
        /// subdirectories.
        /// </summary>
        public static void DeleteDirectory(string path)
        {
            DeleteDirectory(path, false);
        }

        public static void DeleteDirectory(string path, bool recursive)
        {
            if (!Directory.Exists(path))
                return;
            Directory.Delete(path, recursive);
        }

        public static void CreateDirectory(string path)
        {
            Directory.CreateDirectory(path);
        }

        public static void MoveFile(string sourceFile, string destFile)
        {
            File.Move(sourceFile, destFile);
        }

        /// <summary>
        /// overwrite is false, so an existing destFile makes File.Copy throw IOException.
        /// </summary>
        public static void CopyFile(string sourceFile, string destFile)
        {
            CopyFile(sourceFile, destFile, false);
        }

        public static void CopyFile(string sourceFile, string destFile, bool overwrite)
        {
            File.Copy(sourceFile, destFile, overwrite);
        }

        public static void MoveDirectory(string sourceDir, string destDir)
        {
            Directory.Move(sourceDir, destDir);
        }

        /// <summary>
        /// Destination paths are made by replacing the text of sourceDir with destDir in each
        /// source path. An existing destination file makes CopyFile throw, leaving the files copied
        /// before it in place; a missing sourceDir copies nothing.
        /// </summary>
        public static void CopyDirectory(string sourceDir, string destDir)
        {
            if (!Directory.Exists(sourceDir))
                return;
            //复制目录
            if (!Directory.Exists(destDir))
                Directory.CreateDirectory(destDir);
            //复制文件
            string[] fileSubs = Directory.GetFiles(sourceDir);
            foreach (string fSub in fileSubs)
            {
                CopyFile(fSub, fSub.Replace(sourceDir, destDir));
            }
            //递归
            string[] drSubs = Directory.GetDirectories(sourceDir);
            foreach (string drSub in drSubs)
            {
                CopyDirectory(drSub, drSub.Replace(sourceDir, destDir));
            }
        }

        /// <summary>
        /// Encoding.Default is the platform's default encoding, which is the system ANSI code page
        /// on .NET Framework and UTF-8 on .NET Core.
        /// </summary>
        public static string ReadText(string path)
        {
            return ReadText(path, Encoding.Default);
        }

        /// <summary>
        /// A missing file gives "", the same as an empty one; StreamReader still honours a byte
        /// order mark over the given encoding.
        /// </summary>
        public static string ReadText(string path, Encoding encoding)
        {
            if (!File.Exists(path))
                return "";
            using (StreamReader sr = new StreamReader(File.OpenRead(path), encoding))
            {
                return sr.ReadToEnd();
            }
        }

        public static void WriteText(string path, string text)
        {
            WriteText(path, text, Encoding.Default);
        }

        /// <summary>
        /// File.Create truncates an existing file, so text replaces its whole content; a missing
        /// parent directory throws.
        /// </summary>
        public static void WriteText(string path, string text, Encoding encoding)
        {
            using (StreamWriter sw = new StreamWriter(File.Create(path), encoding))
            {
                sw.Write(text);
            }
        }

        public static string GetExtension(string path)
        {
            return Path.GetExtension(path);
        }

        public static string GetFileName(string path)
        {
            return Path.GetFileName(path);
        }

        public static string GetFileNameWithoutExtension(string path)
        {
            return Path.GetFileNameWithoutExtension(path);
        }

        public static string GetDirectoryName(string path)
        {
            return Path.GetDirectoryName(path);
        }

        public static string GetTempFileName()
        {
            return Path.GetTempFileName();
        }

        public static string GetTempPath()
        {
            return Path.GetTempPath();
        }

        /// <summary>
        /// 合并路径，使用Path.DirectorySeparatorChar（Windows上为“\”）作为分隔符
        /// </summary>
        /// <param name="paths"></param>
        /// <returns></returns>
        public static string CombinePath(params string[] paths)
        {
            // Null or no arguments give ""; a null element inside paths throws
            // NullReferenceException at Replace.
            if (paths == null || paths.Length == 0)
                return "";
            // On Windows, ("/x", "y/") gives "\x\y\": slashes are normalised, the leading
            // separator stays and a trailing one is not removed.
            char sep = Path.DirectorySeparatorChar;
            StringBuilder sb = new StringBuilder();
            bool isFirst=true;
            foreach(string path in paths)
            {
                // Both slashes become the separator first, so mixed input ends up with one kind
                // of separator.
                string s = path.Replace('/', sep).Replace('\\', sep);
                // Exactly one separator goes between parts: ("a\\", "\\b") and ("a", "b") both
                // give "a\\b". A leading separator on the first part is kept.
                if (sb.Length > 0 && sb[sb.Length - 1] == sep)
                {
                    s = s.TrimStart(sep);
                }
                else if (!isFirst && !s.StartsWith(sep.ToString()))
                {
                    s = sep + s;
                }
                sb.Append(s);
                isFirst = false;
            }
            return sb.ToString();
        }

        /// <summary>
        /// 获取本机不同名的文件名
        /// </summary>
        /// <returns></returns>
        public static string GetNoconflictFileName(string path, string fileName)
        {
            // Returns only a file name, not a full path; if path is not an existing directory,
            // fileName comes back unchanged without any check.
            if (!Directory.Exists(path))
                return fileName;

            string fileNameNoExtention = Path.GetFileNameWithoutExtension(fileName);
            string extention = Path.GetExtension(fileName);
            string ret = string.Format("{0}{1}", fileNameNoExtention, extention);
            // Numbers start at 1 and grow until no file with that name exists: with "r.txt" and
            // "r(1).txt" present, "r.txt" yields "r(2).txt".
            int i = 1;
            // Only files are checked, so a subdirectory with the candidate name does not count as
            // a conflict; the name is not reserved, so another process may take it before it is
            // used.
            while (File.Exists(CombinePath(path, ret)))
            {
                ret = string.Format("{0}({2}){1}", fileNameNoExtention, extention, i++);
            }

            return ret;
        }
    }
}
