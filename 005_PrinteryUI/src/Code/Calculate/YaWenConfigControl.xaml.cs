/*
 * Edits a price setting made of a base fee and one price for each open size, and keeps it as XML
 * in the inherited Config string. The constructor builds one editable row for each open size that
 * the business layer returns. A price typed into a row goes through OpenSizePriceChanged into
 * YaWenConfig.Prices. Any change on the setting or its price entries reserializes it into Config.
 * A Config value arriving from outside goes through ConfigChanged, which reloads YaWenConfig in
 * place and copies its prices back into the rows. The save button serializes the setting and
 * raises SaveConfig.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Torravio.Common.Xml;
using System.ComponentModel;
using Bll;
using Printery.Bll;

namespace Printery.UI.Code.Calculate
{
    /// <summary>
    /// YaWenConfigControl.xaml 的交互逻辑
    /// </summary>
    public partial class YaWenConfigControl : BaseCalculateConfigControl
    {
        public YaWenConfigControl()
        {
            InitializeComponent();

            // Each open size becomes a row with price 0 until ConfigChanged fills it. The row's
            // handler copies later edits into the setting.
            var openSizeBll = BllFactory.GetBll<OpenSizeBll>();
            var openSizes = openSizeBll.GetAllOpenSize();
            this.OpenSizeList = new List<YaWenOpenSizePrice>();
            foreach (var d in openSizes)
            {
                var item = new YaWenOpenSizePrice() { Name = d.FullName, OpenSize = d.OpenSizeID };
                item.PropertyChanged+=new PropertyChangedEventHandler(OpenSizePriceChanged);
                this.OpenSizeList.Add(item);
            }
            this.lbPrices.ItemsSource = this.OpenSizeList;
            // Starts empty and stays the same object from here on. ConfigChanged uses it without a
            // null check, so it has to exist before any Config value arrives.
            this.YaWenConfig = new YaWenConfig();

            this.topNode.DataContext = this;
        }

        /// <summary>
        /// True while a row edit is being copied into the setting. ConfigChanged returns at once
        /// while it is set, so Config writes triggered by the edit do not reload the rows being
        /// edited.
        /// </summary>
        private bool inputToData = false;
        private void OpenSizePriceChanged(object sender, PropertyChangedEventArgs e)
        {
              
             
            try
            {
                inputToData = true;
                if (YaWenConfig == null) return;
                if (YaWenConfig.Prices == null) return;
                var op = (YaWenOpenSizePrice)sender;
                // Looks up the entry for the row's open size. If there are duplicates, only the
                // first one is updated or removed.
                var query = from d in YaWenConfig.Prices
                            where d.OpenSize == op.OpenSize
                            select d;
                var priceConfig = query.FirstOrDefault();
                // A positive price adds or updates the entry; zero or a negative price removes it.
                // For example, typing 12.5 in the row for open size 3 adds {OpenSize 3, Price
                // 12.5}, and setting it back to 0 removes that entry.
                if (op.Price > 0)
                {
                    //添加到数据
                    if (priceConfig == null)
                    {
                        priceConfig = new YaWenPriceConfig { Price = op.Price, OpenSize = op.OpenSize };
                        // New entries get the same reserialization hook that ConfigChanged gives
                        // to loaded entries, so later price changes reach Config.
                        priceConfig.PropertyChanged += (ps, pe) => { Config = XmlSerializeUtils.Serialize(YaWenConfig); };
                        YaWenConfig.Prices.Add(priceConfig);
                    }
                    else
                    {
                        priceConfig.Price = op.Price;
                    }
                }
                else
                {
                    //从数据中移除
                    if (priceConfig != null)
                        YaWenConfig.Prices.Remove(priceConfig);
                }
            }
            finally
            {
                // Cleared in finally so the flag resets even after the early returns above.
                inputToData = false;
            }
            
        }
        /// <summary>
        /// Row model for one open size. The setters raise PropertyChanged only when the value
        /// really differs, so assigning an equal price does not run OpenSizePriceChanged.
        /// </summary>
        protected class YaWenOpenSizePrice : INotifyPropertyChanged
        {
            public string Name { get; set; }

            int openSize;

            public int OpenSize
            {
                get { return openSize; }
                set
                {
                    if (openSize != value)
                    {
                        openSize = value;
                        OnPropertyChanged("OpenSize");
                    }
                }
            }

            decimal price;

            public decimal Price
            {
                get { return price; }
                set
                {
                    if (price != value)
                    {
                        price = value;
                        OnPropertyChanged("Price");
                    }
                }
            }

            public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

            private void OnPropertyChanged(string propertyName)
            {
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
                }
            }
        }

        public YaWenConfig YaWenConfig { get; set; }

        protected List<YaWenOpenSizePrice> OpenSizeList { get; set; }

        /// <summary>
        /// A null or empty Config, or a string that deserializes to null, resets the setting to
        /// base fee 0 with no prices. Otherwise the base fee and entries are copied into the
        /// existing YaWenConfig rather than replacing it.
        /// </summary>
        public override void ConfigChanged()
        {
            if (inputToData) return;
            YaWenConfig config = null;
            if (!string.IsNullOrEmpty(Config))
            {
                config = XmlSerializeUtils.DeSerialize<YaWenConfig>(Config);
            }
            if (config == null)
            {
                this.YaWenConfig.BaseFee = 0;
                this.YaWenConfig.Prices.Clear();
            }
            else
            {
                this.YaWenConfig.BaseFee = config.BaseFee;
                this.YaWenConfig.Prices.Clear();
                foreach (var d in config.Prices)
                {
                    this.YaWenConfig.Prices.Add(d);
                }
            }
            // Each row takes the price of the first entry with its open size, or 0. For example,
            // entries for open sizes 1 and 4 show their prices in those two rows, and every other
            // row shows 0.
            if (this.OpenSizeList != null)
            {
                foreach (var op in this.OpenSizeList)
                {
                    var query = from d in YaWenConfig.Prices
                                where d.OpenSize == op.OpenSize
                                select d;
                    var priceConfig = query.FirstOrDefault();
                    op.Price = priceConfig != null ? priceConfig.Price : 0;
                }
            }

            // The handler equals the one an earlier load added, so removing it first keeps one.
            PropertyChangedEventHandler serialize = (s, e) =>
            {
                Config = XmlSerializeUtils.Serialize(YaWenConfig);
            };
            this.YaWenConfig.PropertyChanged -= serialize;
            this.YaWenConfig.PropertyChanged += serialize;
            // The loaded entries are new objects, so each one gets its own hook that reserializes
            // the whole setting when it changes.
            foreach (var p in this.YaWenConfig.Prices)
            {
                p.PropertyChanged += (ps, pe) =>
                {
                    Config = XmlSerializeUtils.Serialize(YaWenConfig);
                };
            }

        }

        /// <summary>
        /// Serializes the current setting even when nothing has changed, then tells subscribers to
        /// store it.
        /// </summary>
        private void SaveClick(object sender, RoutedEventArgs e)
        {
            string xml = XmlSerializeUtils.Serialize(this.YaWenConfig);
            Config = xml;
            OnSaveConfig();
        }

        private void ConfigClick(object sender, RoutedEventArgs e)
        {
            // Handled stops the routed click from travelling further up the element tree after the
            // popup opens.
            this.popConfig.IsOpen = true;
            e.Handled = true;
        }
    }
}
