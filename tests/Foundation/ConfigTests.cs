/*
 * Checks that Config.Save writes config.xml next to the program and raises ConfigChanged. It also
 * checks that a reload picks up edits made to the file, and that unparsable XML makes the settings
 * fall back to their defaults. The finally block deletes the file and reloads, so later tests
 * start from defaults.
 */
using System;
using System.IO;
using System.Reflection;
using Printery.Configuration;
using Xunit;

namespace Printery.Tests.Foundation
{
    public class ConfigTests
    {
        /// <summary>
        /// Calls the private static Init through reflection, since it is not public.
        /// </summary>
        private static void Reload()
        {
            // what the file watcher does when config.xml changes
            typeof(Config).GetMethod("Init", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
        }

        [Fact]
        public void SaveWritesConfigXmlAndABrokenFileFallsBackToDefaults()
        {
            string file = Path.Combine(Config.AppPath, "config.xml");
            int changed = 0;
            EventHandler handler = (s, e) => changed++;
            Config.ConfigChanged += handler;
            try
            {
                Config.MinWaste = 30;
                Config.CompanyName = "示例印务";
                Config.Save();
                Assert.True(changed > 0);
                Assert.Contains("<MinWaste>30</MinWaste>", File.ReadAllText(file));

                File.WriteAllText(file, File.ReadAllText(file).Replace("<MinWaste>30<", "<MinWaste>45<"));
                Reload();
                Assert.Equal(45, Config.MinWaste);
                Assert.Equal("示例印务", Config.CompanyName);

                // This truncated XML cannot be parsed, so MinWaste reads as 0 and ServerIP as ".".
                File.WriteAllText(file, "<Config><MinWaste>oops");
                Reload();
                Assert.Equal(0, Config.MinWaste);
                Assert.Equal(".", Config.ServerIP);
            }
            finally
            {
                Config.ConfigChanged -= handler;
                File.Delete(file);
                Reload();
            }
        }
    }
}
