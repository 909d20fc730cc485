/*
 * Pricing config control for ZhanDai holding a single BaseFee in a ZhanDaiConfig object.
 * PropertyChanged on that object reserializes the inherited Config string, ConfigChanged loads
 * Config back into it, and SaveClick serializes and calls OnSaveConfig.
 */
using System.Windows;
using System.Windows.Controls;
using Torravio.Common.Xml;
using Printery.Model;
using Printery.Bll;
namespace Printery.UI.Code.Calculate
{
    /// <summary>
    /// ZhanDaiConfigControl.xaml 的交互逻辑
    /// </summary>
    public partial class ZhanDaiConfigControl : BaseCalculateConfigControl
    {
        ZhanDaiConfig zhanDaiConfig;
        public ZhanDaiConfig ZhanDaiConfig
        {
            get { return zhanDaiConfig; }
            set { zhanDaiConfig = value; }
        }
        public ZhanDaiConfigControl()
        {
            InitializeComponent();
            this.ZhanDaiConfig = new ZhanDaiConfig();
            this.ZhanDaiConfig.PropertyChanged += (s, e) =>
            {
                this.Config = XmlSerializeUtils.Serialize(this.ZhanDaiConfig);
            };
            this.topNode.DataContext = this;
        }
        public override void ConfigChanged()
        {
            // An empty Config resets BaseFee to zero; otherwise the parsed fee is copied into the
            // existing object so its PropertyChanged handler and the bindings stay attached.
            if (!string.IsNullOrEmpty(this.Config))
            {
                var cfg = XmlSerializeUtils.DeSerialize<ZhanDaiConfig>(this.Config);
                this.ZhanDaiConfig.BaseFee = cfg.BaseFee;
            }
            else
            {
                this.ZhanDaiConfig.BaseFee = 0m;
            }
        }
        private void SaveClick(object sender, RoutedEventArgs e)
        {
            var xml = XmlSerializeUtils.Serialize(this.ZhanDaiConfig);
            this.Config = xml;
            this.OnSaveConfig();
        }

        private void ConfigClick(object sender, RoutedEventArgs e)
        {
            this.popConfig.IsOpen = true;
            // Marks the click handled so the routed event stops reaching parent elements.
            e.Handled = true;
        }
    }
}
