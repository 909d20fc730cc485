/*
 * Lets a user edit a base fee and a per-kilo price held in a BuGanJiaoConfig object, and keeps the
 * inherited Config string in step with that object as XML. Loading runs from Config into the
 * object through ConfigChanged. Editing runs the other way, because each property change on the
 * object serializes it back into Config. The save button also serializes the object and then calls
 * OnSaveConfig.
 */
using System.Windows;
using System.Windows.Controls;
using Printery.UI.UIControls;
using Torravio.Common;
using Torravio.Common.Xml;

namespace Printery.UI.Code.Calculate
{
    /// <summary>
    /// BuGanJiaoConfigControl.xaml 的交互逻辑
    /// </summary>
    public partial class BuGanJiaoConfigControl : BaseCalculateConfigControl
    {
        private BuGanJiaoConfig _config;
        public BuGanJiaoConfig BuGanJiaoConfig
        {
            get { return _config; }
            set { _config = value; }
        }


        static BuGanJiaoConfigControl()
        {
        }

        public BuGanJiaoConfigControl()
        {
            this.InitializeComponent();
            this.BuGanJiaoConfig = new BuGanJiaoConfig();
            // The handler is attached once, to this one instance, so every later change to it
            // rewrites Config, including the changes ConfigChanged makes.
            this.BuGanJiaoConfig.PropertyChanged += (s, e) => { InputChanged(); };

            this.topNode.DataContext = this;
        }

        public override void ConfigChanged()
        {
            BuGanJiaoConfig c = null;
            if (!string.IsNullOrEmpty(this.Config))
            {
                c = XmlSerializeUtils.DeSerialize<BuGanJiaoConfig>(this.Config);
            }

            if (c == null)
            {
                c = new BuGanJiaoConfig();
            }

            // Fields are copied onto the existing object instead of replacing it, so the
            // constructor's PropertyChanged subscription stays attached.
            this.BuGanJiaoConfig.BaseFee = c.BaseFee;
            this.BuGanJiaoConfig.KilloPrice = c.KilloPrice;
        }

        private void InputChanged()
        {
            this.Config = XmlSerializeUtils.Serialize(this.BuGanJiaoConfig);
        }

        private void ConfigClick(object sender, RoutedEventArgs e)
        {
            this.popConfig.IsOpen = true;
            e.Handled = true;
        }

        private void SaveClick(object sender, RoutedEventArgs e)
        {
            string xml = XmlSerializeUtils.Serialize(this.BuGanJiaoConfig);
            this.Config = xml;
            this.OnSaveConfig();
        }


    }
}
