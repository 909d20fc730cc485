/*
 * Pricing config control that keeps a TangJinConfig object and the XML string in the inherited
 * Config in step. Any PropertyChanged on the object reserializes Config, ConfigChanged parses
 * Config back into the same object, and SaveClick serializes it and calls OnSaveConfig. The fields
 * are edited in a popup opened by ConfigClick.
 */
using System.Windows.Controls;
using Torravio.Common.Xml;
using Printery.Model;
using Printery.Bll;
using System.Windows;

namespace Printery.UI.Code.Calculate
{
    /// <summary>
    /// TangJinConfigControl.xaml 的交互逻辑
    /// </summary>
    public partial class TangJinConfigControl :BaseCalculateConfigControl
    {
        TangJinConfig tangJinConfig;
        public TangJinConfig TangJinConfig
        {
            get { return tangJinConfig; }
            set { tangJinConfig = value; }
        }
        public TangJinConfigControl()
        {
            InitializeComponent();
            this.TangJinConfig = new TangJinConfig();
            this.TangJinConfig.PropertyChanged += (s, e) =>
                {
                    this.Config=XmlSerializeUtils.Serialize(this.TangJinConfig);
                };
            this.topNode.DataContext = this;
        }
        /// <summary>
        /// Copies fields into the existing instance instead of replacing it, so the PropertyChanged
        /// subscription and the topNode DataContext keep pointing at the live object. An empty
        /// Config, or one that deserializes to null, falls back to a default TangJinConfig.
        /// </summary>
        public override void ConfigChanged()
        {
            TangJinConfig config = null;
            if (!string.IsNullOrEmpty(Config))
            {
                config = XmlSerializeUtils.DeSerialize<TangJinConfig>(Config);
            }
            if (config == null)
            {
                config = new TangJinConfig();
            }
            this.TangJinConfig.Price = config.Price;
            this.TangJinConfig.BasePaperPrice = config.BasePaperPrice;
            this.TangJinConfig.BaseFee = config.BaseFee;
            this.TangJinConfig.FuMoPrice = config.FuMoPrice;
            this.TangJinConfig.FuMoBasePaperPrice = config.FuMoBasePaperPrice;
            this.TangJinConfig.FuMoBaseFee = config.FuMoBaseFee;
        }

        private void SaveClick(object sender, RoutedEventArgs e)
        {
            var xml = XmlSerializeUtils.Serialize(this.TangJinConfig);
            this.Config = xml;
            this.OnSaveConfig();
        }

        private void ConfigClick(object sender, RoutedEventArgs e)
        {
            this.popConfig.IsOpen = true;
            e.Handled = true;
        }
    }
}
