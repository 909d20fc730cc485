using System.Linq;
using System.Windows;
using Torravio.Common.Xml;

namespace Printery.UI.Code.Calculate
{
    /// <summary>
    /// ZheYeConfigControl.xaml 的交互逻辑: edits a ZheYeConfig and keeps Config in step with it, as ZhanDaiConfigControl does.
    /// </summary>
    public partial class ZheYeConfigControl : BaseCalculateConfigControl
    {
        public ZheYeConfigControl()
        {
            InitializeComponent();
            ZheYeConfig = new ZheYeConfig();
            ZheYeConfig.PropertyChanged += (s, e) => { if (!updating) Config = XmlSerializeUtils.Serialize(ZheYeConfig); };
            topNode.DataContext = this;
        }

        public ZheYeConfig ZheYeConfig { get; private set; }

        /// <summary>
        /// Set while Config is copied in or the prices are typed: a new Prices array always
        /// differs from the old, so without it the two would feed each other.
        /// </summary>
        private bool updating = false;

        public override void ConfigChanged()
        {
            if (updating) return;
            try
            {
                updating = true;
                ZheYeConfig c = string.IsNullOrEmpty(Config) ? new ZheYeConfig() : XmlSerializeUtils.DeSerialize<ZheYeConfig>(Config);
                ZheYeConfig.BaseFee = c.BaseFee;
                ZheYeConfig.Prices = c.Prices;
                txtPrices.Text = c.Prices == null ? "" : string.Join(",", c.Prices);
            }
            finally
            {
                updating = false;
            }
        }

        /// <summary>
        /// The prices for 1, 2 … folds, separated by commas; text that is not a list of numbers
        /// leaves them as they were.
        /// </summary>
        private void PricesChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            decimal price = 0;
            string[] items = txtPrices.Text.Split(new[] { ',', '，' }, System.StringSplitOptions.RemoveEmptyEntries);
            if (updating || !items.All(d => decimal.TryParse(d, out price))) return;
            try
            {
                updating = true;
                ZheYeConfig.Prices = items.Select(decimal.Parse).ToArray();
                Config = XmlSerializeUtils.Serialize(ZheYeConfig);
            }
            finally
            {
                updating = false;
            }
        }

        private void SaveClick(object sender, RoutedEventArgs e)
        {
            Config = XmlSerializeUtils.Serialize(ZheYeConfig);
            OnSaveConfig();
        }

        private void ConfigClick(object sender, RoutedEventArgs e)
        {
            popConfig.IsOpen = true;
            e.Handled = true;
        }
    }
}
