/*
 * Holds the application's settings as process-wide static state loaded from config.xml in the
 * application base directory. The static constructor loads the file once, then starts a watcher so
 * every write to that file triggers a reload. Init swaps in a whole new ConfigInternal under a
 * lock and then raises ConfigChanged. Most properties read and write straight through to the
 * current ConfigInternal, so setter changes persist only when Save writes them out. Password lives
 * apart in its own field, and ConnectionString combines it with ServerIP.
 */
using System;
using System.Configuration;
using System.IO;
using Torravio.Common.Xml;
using System.Xml.Serialization;
using Torravio.Common.IO;
using log4net;

namespace Printery.Configuration
{
    public static class Config
    {
        private static readonly ILog log = LogManager.GetLogger("Config");
        /// <summary>
        /// Serialises Init and Save so a reload never overlaps a write of the same file.
        /// </summary>
        private static readonly object lockHelper = new object();
        private static string fullConfigPath = "";
        /// <summary>
        /// Readonly but assigned in the static constructor; stays null if creating the watcher
        /// throws, and file edits are then not picked up until Save runs.
        /// </summary>
        private static readonly FileSystemWatcher watcher = null;

        private static string _AppPath;

        //默认配置
        private static ConfigInternal config = null;

        /// <summary>
        /// Kept outside ConfigInternal, so Save never writes it and a successful load never sets
        /// it; only the load-failure path and the setter change it.
        /// </summary>
        private static string password = null;

        static Config()
        {
            AppPath = AppDomain.CurrentDomain.BaseDirectory;
            fullConfigPath = FileUtils.CombinePath(AppPath, "config.xml");
            config = new ConfigInternal();
            // The first load happens before the watcher exists, so startup settings do not depend
            // on the watcher starting.
            Init();
            try
            {
                watcher = new FileSystemWatcher(AppPath, "config.xml");
                watcher.IncludeSubdirectories = false;
                // Only last-write changes raise Changed; one save can raise it more than once,
                // each causing a full reload.
                watcher.NotifyFilter = NotifyFilters.LastWrite;
                watcher.Changed += (sender, e) =>
                {
                    // Runs on a thread-pool thread, so ConfigChanged handlers may be invoked off
                    // the UI thread.
                    Init();
                };
                watcher.EnableRaisingEvents = true;
            }
            catch (Exception ex)
            {
                log.Error("启动config.xml文件监视失败！",ex);
            }
        }

        private static void Init()
        {
            lock (lockHelper)
            {
                try
                {
                    // Replaces the whole object, so unsaved changes made through setters are lost
                    // on every reload.
                    config = XmlSerializeUtils.Load<ConfigInternal>(fullConfigPath);
                }
                catch(Exception ex)
                {
                    log.Error("加载config.xml配置文件失败！",ex);
                    // Fallback when the file is missing or unreadable: default values with
                    // ServerIP "." (the local server). The password goes through the setter, which
                    // raises ConfigChanged by itself if the value differs.
                    config = new ConfigInternal();
                    config.ServerIP = ".";
                    Password = "CHANGE_ME";
                }
            }

            // Raised outside the lock after every load attempt, whether it succeeded or fell back.
            OnConfigChanged();
        }

        public static void Save()
        {
            lock (lockHelper)
            {
                XmlSerializeUtils.Save(config, fullConfigPath);
            }
            // Reloads so memory matches what was written; the watcher may also fire and reload
            // once more.
            Init();
        }

        #region EventHandler

        /// <summary>
        /// A public field rather than an event, so callers can also reassign or invoke it directly.
        /// </summary>
        public static EventHandler ConfigChanged;

        #endregion

        #region boolean
        #endregion

        #region integer
        #endregion

        #region string

        public static string AppPath
        {
            get { return _AppPath; }

            private set { _AppPath = value; }
        }

        public static string ConnectionString
        {
            get
            {
                string ip = ServerIP;
                if (ServerIP == "127.0.0.1" || (ServerIP??"").ToLower() == "localhost")
                {
                    ip = ".";
                }
                return string.Format("server={0};database=Printery;user id=sa;password={1};",ip,Password);
            }
        }

        public static string Version { get { return "2.0"; } }


        public static string ServerIP
        {
            get { return config.ServerIP; }
            set
            {
                config.ServerIP = value;
            }
        }


        public static string Password
        {
            get { return password; }
            set
            {
                // Comparing first means setting the same value raises no event.
                if (password != value)
                {
                    password = value;
                    OnConfigChanged();
                }
            }
        }
        #endregion

        public static bool AutoRoundLessFive
        {
            get { return config.AutoRoundLessFive; }
            set
            {
                config.AutoRoundLessFive = value;
            }
        }

        public static bool OpenFeePanel
        {
            get { return config.OpenFeePanel;}
            set
            {
                config.OpenFeePanel = value;
            }
        }

        public static string CompanyName
        {
            get { return config.CompanyName; }
            set
            {
                config.CompanyName = value;
            }
        }

        public static string CompanyFullName
        {
            get { return config.CompanyFullName; }
            set
            {
                config.CompanyFullName = value;
            }
        }

        public static string SystemName
        {
            get { return config.SystemName; }
            set
            {
                config.SystemName = value;
            }
        }

        public static bool AutoWaste
        {
            get { return config.AutoWaste; }
            set
            {
                config.AutoWaste = value;
            }
        }

        public static int MinWaste
        {
            get { return config.MinWaste; }
            set
            {
                config.MinWaste = value;
            }
        }

        public static int DefaultWasteRatio
        {
            get { return config.DefaultWasteRatio; }
            set
            {
                config.DefaultWasteRatio = value;
            }
        }

        public static string UpdateUrl
        {
            // Falls back to a built-in default address when the file holds none.
            get { return config.UpdateUrl ?? "http://update.vendor.example/update/free"; }
            set { config.UpdateUrl = value; }
        }

        private static void OnConfigChanged()
        {
            if (ConfigChanged != null)
            {
                // Handlers always receive null sender and null args; an exception from one handler
                // is logged, and the later handlers still run.
                foreach (EventHandler handler in ConfigChanged.GetInvocationList())
                {
                    try
                    {
                        handler(null, null);
                    }
                    catch (Exception ex) { log.Error("处理配置变更失败！", ex); }
                }
            }
        }
    }
}
