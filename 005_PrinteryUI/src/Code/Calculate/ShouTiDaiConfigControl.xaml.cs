/*
 * Lets the user edit ShouTiDai prices (page, cord, base and GangDaoBan fees) in a popup. The
 * inherited Config string is kept as the XML serialization of the bound ShouTiDaiConfig. Any
 * property change re-serializes Config right away. ConfigChanged loads an externally set Config
 * back into the same object, and the save button serializes once more before calling OnSaveConfig.
 */
using Torravio.Common.Xml;
namespace Printery.UI.Code.Calculate
{
    /// <summary>
    /// ShouTiDaiConfigControl.xaml 的交互逻辑
    /// </summary>
    public partial class ShouTiDaiConfigControl : BaseCalculateConfigControl
    {
        static ShouTiDaiConfigControl()
        {
        }
        public ShouTiDaiConfigControl()
        {
            InitializeComponent();
            ShouTiDaiConfig = new ShouTiDaiConfig();
            // ConfigChanged copies values field by field instead of replacing this object, so the
            // handler attached here stays in effect.
            ShouTiDaiConfig.PropertyChanged += (s, e) => Config = XmlSerializeUtils.Serialize(ShouTiDaiConfig);
            topNode.DataContext = this;
        }


        public override void ConfigChanged()
        {
            if (!string.IsNullOrEmpty(Config))
            {
                var config = XmlSerializeUtils.DeSerialize<ShouTiDaiConfig>(Config);
                ShouTiDaiConfig.OnePagePrice = config.OnePagePrice;
                ShouTiDaiConfig.TwoPagePrice = config.TwoPagePrice;
                ShouTiDaiConfig.GeneralCordPrice = config.GeneralCordPrice;
                ShouTiDaiConfig.ChunMianCordPrice = config.ChunMianCordPrice;
                ShouTiDaiConfig.BaseFee = config.BaseFee;
                ShouTiDaiConfig.GangDaoBanFee = config.GangDaoBanFee;
            }
            else
            {
                ShouTiDaiConfig.OnePagePrice = 0;
                ShouTiDaiConfig.TwoPagePrice = 0;
                ShouTiDaiConfig.GeneralCordPrice = 0;
                ShouTiDaiConfig.ChunMianCordPrice = 0;
                ShouTiDaiConfig.BaseFee = 0;
                ShouTiDaiConfig.GangDaoBanFee = 0;
            }
        }

        public ShouTiDaiConfig ShouTiDaiConfig { get; set; }

        private void SaveClick(object sender, System.Windows.RoutedEventArgs e)
        {
            Config = XmlSerializeUtils.Serialize(ShouTiDaiConfig);
            OnSaveConfig();
        }
        /// <summary>
        /// 打开配置窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ConfigClick(object sender, System.Windows.RoutedEventArgs e)
        {
            popConfig.IsOpen = true;
            // Marks the click handled so the routed event stops bubbling to parent elements.
            e.Handled = true;
        }
    }
}
