/*
 * Hands out one shared instance per Bll type, created by reflection from this assembly and kept in
 * a static Hashtable keyed by the type's namespace and name. A lookup first checks the table
 * without a lock; on a miss it checks again under a lock before creating, so two threads asking at
 * the same moment still get the same object.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;

namespace Printery.Bll
{
    /// <summary>
    /// BLL工厂类
    /// </summary>
    public class BllFactory
    {
        private static readonly Assembly bllAssembly = null;

        private static readonly FileSystemWatcher watcher = null;

        /// <summary>
        /// Holds one instance per type name for the life of the process; entries are only ever
        /// added.
        /// </summary>
        private static Hashtable cache = new Hashtable();

        private static readonly object CREATE_BLL_LOCK = new object();

        static BllFactory()
        {
            bllAssembly = typeof(BllFactory).Assembly;           
        }

        public static T GetBll<T>()
        {
            Type type = typeof(T);
            string name = type.Namespace + "." + type.Name;

            if (cache.ContainsKey(name))
            {
                return (T)cache[name]; 
            }

            lock (CREATE_BLL_LOCK)
            {
                // Rechecks inside the lock because another thread may have created and stored the
                // instance between the first check and taking the lock.
                if (cache.ContainsKey(name))
                {
                    return (T)cache[name];
                }

                // CreateInstance looks only in this assembly and needs a public parameterless
                // constructor; for a name it cannot find it returns null.
                T bll = (T)bllAssembly.CreateInstance(name);
                cache.Add(name, bll);
                return bll;
            }            
        }
    }
}
