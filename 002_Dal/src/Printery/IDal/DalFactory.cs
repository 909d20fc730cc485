/*
 * Creates one shared instance per data-access type and caches it under the type's full name, taken
 * from the assembly that holds this factory. A Config.ConfigChanged handler clears the cache under
 * the same lock used for creation, so the next request after a configuration change builds a fresh
 * instance.
 */
using System.Collections;
using System.Reflection;
using log4net;
using Printery.Configuration;
using System;
using System.IO;

namespace Printery.IDal
{
    /// <summary>
    /// 自动生成的依赖对象注入类
    /// </summary>
    public static class DalFactory
    {
        /// <summary>
        /// Dal实现的dll程序集
        /// </summary>
        private static readonly Assembly dalAssembly = null;

        /// <summary>
        /// Dal实现的dll程序集的文件监视器
        /// </summary>
        private static readonly FileSystemWatcher watcher = null;

        #region 缓存

        //单例对象
        private static Hashtable cache = new Hashtable();


        //对象化锁
        private static readonly object CREATE_DAL_LOCK = new object();

        #endregion

        static DalFactory()
        {
            dalAssembly = typeof(DalFactory).Assembly;

            Config.ConfigChanged += (s, e) =>
                {
                    lock (CREATE_DAL_LOCK)
                    {
                        //只是简单的清空缓存，以便于重新生产新对象。
                        cache.Clear();
                    }
                };
        }

        /// <summary>
        /// 利用“反射技术”动态从当前运行期间所在的DLL程序集中创建类class
        /// </summary>
        /// <returns></returns>
        public static T GetDal<T>()
        {
            // The cache is read without locking first. On a miss, the lock is taken and the key
            // checked again, so concurrent first calls create only one instance. The lookup name
            // is T's own namespace and name, so that exact type is instantiated.
            Type t = typeof(T);
            string name = t.Namespace + "." + t.Name;
            object found = cache[name];
            if (found != null)
            {
                return (T)found;
            }

            lock (CREATE_DAL_LOCK)
            {
                //进行双重检查。
                if (cache.ContainsKey(name))
                {
                    return (T)cache[name];
                }

                T dal = (T)dalAssembly.CreateInstance(name);
                cache.Add(name, dal);

                return dal;
            }
        }
    }
}
