/*
 * Converts objects to and from XML with XmlSerializer, either through files or through strings.
 * The string methods are extension methods that share GetSerializer's cache with it; Load and Save
 * build a new serializer on every call. Both reading paths parse with settings that refuse DTDs
 * and resolve no external resources.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Text;
using System.IO;
using System.Collections.Generic;
 
namespace Torravio.Common.Xml
{
    public static class XmlSerializeUtils
    {
        #region 序列化对象到Xml文件，以及从Xml文件反序列化对象，加载对象等静态方法
        /// <summary>
        /// Keyed by the type's hash code rather than by the Type itself; all access is guarded by
        /// locking this dictionary.
        /// </summary>
        private static Dictionary<int, XmlSerializer> serializer_dict = new Dictionary<int, XmlSerializer>();
        public static XmlSerializer GetSerializer(Type t)
        {
            int key = t.GetHashCode();
            lock (serializer_dict)
            {
                // The serializer is built inside the lock, so concurrent first requests for one
                // type wait rather than build it twice; later requests reuse it.
                if (!serializer_dict.ContainsKey(key))
                    serializer_dict.Add(key, new XmlSerializer(t));
                return serializer_dict[key];
            }
        }

        private static XmlReaderSettings CreateReaderSettings()
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            // An input with a DOCTYPE makes reading throw instead of expanding entities. The null
            // resolver means no external files or URLs are fetched.
            settings.DtdProcessing = DtdProcessing.Prohibit;
            settings.XmlResolver = null;
            return settings;
        }

        /// <summary>
        /// 从Xml文件中反序列化出对象
        /// </summary>
        /// <typeparam name="T">要反序列化的对象类型</typeparam>
        /// <param name="filename">Xml文件路径</param>
        public static T Load<T>(string filename)
        {
            Type t = typeof(T);
            FileStream fs = null;
            try
            {
                // Read access with ReadWrite sharing lets the file be read while another writer
                // still holds it open.
                fs = new System.IO.FileStream(filename, System.IO.FileMode.Open, System.IO.FileAccess.Read,
                    System.IO.FileShare.ReadWrite);
                System.Xml.Serialization.XmlSerializer xs = new System.Xml.Serialization.XmlSerializer(t);
                return (T)xs.Deserialize(XmlReader.Create(fs, CreateReaderSettings()));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // The file stream is closed whether deserialization succeeds or throws.
                if (fs != null) fs.Close();
            }
        }
        /// <summary>
        /// 序列化对象并保存在Xml文件
        /// </summary>
        /// <param name="obj">要序列化的对象</param>
        /// <param name="filename">存储的Xml文件</param>
        public static bool Save(object obj, string filename)
        {
            bool result = false;
            FileStream fs = null;
            try
            {
                // FileMode.Create truncates an existing file. Save returns true on success;
                // otherwise the exception propagates, so it does not return false.
                fs = new FileStream(filename, FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
                XmlSerializer s = new XmlSerializer(obj.GetType());
                s.Serialize(fs, obj);
                result = true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (fs != null) fs.Close();
            }
            return result;
        }
        #endregion
        #region 序列化对象为字符串，以及从字符串反序列化对象等静态方法
        /// <summary>
        /// 序列化对象为Xml字符串
        /// </summary>
        /// <param name="obj">要序列化的对象</param>
        public static string Serialize(this object obj)
        {
            #region
            string result = "";

            // A null obj fails here at GetType.
            XmlSerializer serializer = GetSerializer(obj.GetType());
            MemoryStream ms = new MemoryStream();
            XmlTextWriter xWriter = null;
            StreamReader sr = null;
            try
            {
                // The output is UTF-8 with indented formatting.
                xWriter = new XmlTextWriter(ms, Encoding.UTF8);
                xWriter.Formatting = Formatting.Indented;
                serializer.Serialize(xWriter, obj);
                // Rewinds to the start so the reader sees what was written; without it, ReadToEnd
                // would start at the end and return an empty string.
                ms.Seek(0, SeekOrigin.Begin);
                sr = new StreamReader(ms);
                result = sr.ReadToEnd();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (xWriter != null) xWriter.Close();
                if (sr != null) sr.Close();
                ms.Close();
            }
            return result;
            #endregion
        }
        #endregion
        #region 从输入流反序列化相应类型的对象
        /// <summary>
        /// 反序列化对象，使用要反序列化的类型
        /// </summary>
        /// <typeparam name="T">要反序列化的类型</typeparam>
        /// <param name="s">Xml字符串</param>
        public static T DeSerialize<T>(this string s)
        {
            Type t = typeof(T);
            // The string is encoded as UTF-8 bytes and parsed from memory with the restricted
            // reader settings.
            byte[] bytes = Encoding.UTF8.GetBytes(s);
            try
            {
                XmlSerializer sz = GetSerializer(t);
                return (T)sz.Deserialize(XmlReader.Create(new MemoryStream(bytes), CreateReaderSettings()));
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        #endregion
    }
}
