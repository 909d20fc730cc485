/*
 * Base class for calculation setting controls, which hold their settings as a string in the Config
 * dependency property. Each change to Config calls the virtual ConfigChanged, which subclasses
 * override to reload from the string. Subclasses call OnSaveConfig to tell listeners that the
 * settings should be stored.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Torravio.Common.Xml;

namespace Printery.UI.Code.Calculate
{
    public class BaseCalculateConfigControl : UserControl
    {
        /// <summary>
        /// 配置字符串属性
        /// </summary>
        public static DependencyProperty ConfigProperty = null;
        static BaseCalculateConfigControl()
        {
            // The change callback runs on every new Config value, including values that reach this
            // control through property value inheritance from an ancestor, because Inherits is
            // set.
            ConfigProperty = DependencyProperty.Register("Config", typeof(string), typeof(BaseCalculateConfigControl),
                new FrameworkPropertyMetadata(
                    (d, e) =>
                    {
                        var b = (BaseCalculateConfigControl)d;
                        b.ConfigChanged();
                    })
                    {
                        Inherits = true
                    });
        }

        public string Config
        {
            get { return (string)GetValue(ConfigProperty); }
            set { SetValue(ConfigProperty, value); }
        }

        public virtual void ConfigChanged()
        {

        }

        /// <summary>
        /// 保存配置信息
        /// </summary>
        public event EventHandler SaveConfig;

        /// <summary>
        /// Raises SaveConfig with empty event data. When nothing is subscribed, it does nothing.
        /// </summary>
        protected void OnSaveConfig()
        {
            if (SaveConfig != null)
            {
                SaveConfig(this, new EventArgs());
            }
        }

        public Calculator Calculator { get; set; }
    }
}
