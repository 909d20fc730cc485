/*
 * Edits the FuMo pricing rule, a minimum fee plus a price per open size, kept as XML in the
 * inherited Config string. The constructor builds one editable row per open size from the database
 * and binds the rows to lbPrices. Editing a row's Price moves that price into
 * FuMoConfig.OpenPrices, and changes on FuMoConfig or its entries re-serialize it into Config.
 * ConfigChanged runs the other way, loading Config back into FuMoConfig and the rows. The updating
 * flag keeps ConfigChanged from reloading while a row edit is being applied.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows.Controls;
using Bll;
using Printery.Bll;
using Printery.Model;
using System.Windows;
using Printery.Common;
using Torravio.Common.Xml;

namespace Printery.UI.Code.Calculate
{
    /// <summary>
    /// FuMoConfigControl.xaml 的交互逻辑
    /// </summary>
    public partial class FuMoConfigControl : BaseCalculateConfigControl
    {
        /// <summary>
        /// ConfigChanged refills this object in place rather than replacing it, so the handler
        /// attached in the constructor stays attached.
        /// </summary>
        private FuMoConfig _fuMoConfig;
        public FuMoConfig FuMoConfig
        {
            get
            {
                return _fuMoConfig;
            }
            set { _fuMoConfig = value; }
        }
        /// <summary>
        /// Holds a row for every open size, priced or not; a row showing 0 has no entry in
        /// OpenPrices.
        /// </summary>
        private List<FuMoOpenSizePrice> _openSizeList;

        protected List<FuMoOpenSizePrice> OpenSizeList
        {
            get { return _openSizeList; }
            set { _openSizeList = value; }
        }
        private bool updating = false;
        public FuMoConfigControl()
        {
            InitializeComponent();
            OpenSizeBll openSizeBll = BllFactory.GetBll<OpenSizeBll>();
            List<OpenSize> openSizes = openSizeBll.GetAllOpenSize();
            this.OpenSizeList = new List<FuMoOpenSizePrice>();
            foreach (OpenSize os in openSizes)
            {
                var op = new FuMoOpenSizePrice() { Name = os.FullName, OpenSize = os.OpenSizeID };
                // Every row shares one handler, which tells rows apart by the sender.
                op.PropertyChanged += OpenSizePriceChanged;
                this.OpenSizeList.Add(op);
            }
            this.lbPrices.ItemsSource = this.OpenSizeList;
            this.FuMoConfig = new FuMoConfig();
            // Re-serializes whenever FuMoConfig itself raises PropertyChanged; entries in
            // OpenPrices get their own handlers when added.
            this.FuMoConfig.PropertyChanged += (s, e) => { this.InputChanged(); };
            this.topNode.DataContext = this;
        }



        /// <summary>
        /// 开度价格改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OpenSizePriceChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                // While this is true, ConfigChanged returns at once, so a reload cannot rewrite
                // OpenPrices midway; finally clears it on the early return and on an exception
                // alike.
                updating = true;
                if (this.FuMoConfig == null || this.FuMoConfig.OpenPrices == null) return;
                FuMoOpenSizePrice op = (FuMoOpenSizePrice)sender;
                // OpenSize is the key, and only the first matching entry is used.
                var olds = from d in this.FuMoConfig.OpenPrices where d.OpenSize == op.OpenSize select d;
                var old = olds.FirstOrDefault();
                // A positive price adds or updates the size's entry, while zero or a negative
                // price removes it. For example, typing 0.5 for a size with no entry adds
                // {OpenSize, 0.5} with a handler that re-serializes on later edits.
                if (op.Price > 0)
                {
                    if (old == null)
                    {
                        old = new FuMoOpenPriceConfig() { Price = op.Price, OpenSize = op.OpenSize };
                        old.PropertyChanged += (ps, pe) => { this.Config = XmlSerializeUtils.Serialize(this.FuMoConfig); };
                        this.FuMoConfig.OpenPrices.Add(old);
                    }
                    else
                    {
                        old.Price = op.Price;
                    }
                }
                else
                {
                    if (old != null)
                        this.FuMoConfig.OpenPrices.Remove(old);
                }
            }
            finally
            {
                 updating = false;
            }
            
        }

        #region BaseCalculateConfigControl 成员


        public override void ConfigChanged()
        {
            // Skipped while OpenSizePriceChanged is applying a row edit.
            if (updating) return;
            FuMoConfig config = null;
            // An empty Config, or one that deserializes to null, resets to BaseFee 0 with no open
            // prices.
            if (!string.IsNullOrEmpty(this.Config))
            {
                config = XmlSerializeUtils.DeSerialize<FuMoConfig>(this.Config);
            }
            if (config == null)
            {
                this.FuMoConfig.BaseFee = 0;
                this.FuMoConfig.OpenPrices.Clear();
            }
            else
            {
                this.FuMoConfig.BaseFee = config.BaseFee;
                this.FuMoConfig.OpenPrices.Clear();
                // The deserialized entry objects themselves go into the existing list.
                foreach (var p in config.OpenPrices)
                {
                    this.FuMoConfig.OpenPrices.Add(p);
                }
            }
            if (this.OpenSizeList != null)
            {
                // Rows without a matching entry show 0. Setting a row's Price runs
                // OpenSizePriceChanged for that row, and for a positive price this writes the same
                // value back to the entry just loaded.
                foreach (var op in this.OpenSizeList)
                {
                    var olds = from d in this.FuMoConfig.OpenPrices where d.OpenSize == op.OpenSize select d;
                    var old = olds.FirstOrDefault();
                    op.Price = old == null ? 0 : old.Price;
                }
            }
            // The handler equals the one an earlier load added, so removing it first keeps one.
            PropertyChangedEventHandler serialize = (s, e) => { this.Config = XmlSerializeUtils.Serialize(this.FuMoConfig); };
            this.FuMoConfig.PropertyChanged -= serialize;
            this.FuMoConfig.PropertyChanged += serialize;
            // Each entry just loaded gets a handler that re-serializes the whole FuMoConfig when
            // the entry changes.
            foreach (var p in this.FuMoConfig.OpenPrices)
            {
                p.PropertyChanged += (ps, pe) => { this.Config = XmlSerializeUtils.Serialize(this.FuMoConfig); };
            }
        }

        #endregion
        /// <summary>
        /// 输入改变了
        /// </summary>
        private void InputChanged()
        {
            // Any single change rewrites the entire XML string.
            this.Config = XmlSerializeUtils.Serialize(this.FuMoConfig);
        }
        /// <summary>
        /// 打开配置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ConfigClick(object sender, RoutedEventArgs e)
        {
            // Marking the event handled stops the click from bubbling to parent elements.
            this.popConfig.IsOpen = true;
            e.Handled = true;
        }

        /// <summary>
        /// 保存配置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SaveClick(object sender, RoutedEventArgs e)
        {
            // Serializes explicitly instead of relying on the change handlers, so Config is
            // current before OnSaveConfig runs.
            string config = XmlSerializeUtils.Serialize(this.FuMoConfig);
            this.Config = config;
            this.OnSaveConfig();


        }


        /// <summary>
        /// Display row for one open size. Name is only shown and raises no event, OpenSize matches
        /// entries in OpenPrices, and a Price change drives OpenSizePriceChanged.
        /// </summary>
        protected class FuMoOpenSizePrice : INotifyPropertyChanged
        {
            private string _name;

            public string Name
            {
                get { return _name; }
                set { _name = value; }
            }
            private int openSize;
            private decimal price;
            public int OpenSize
            {
                get
                {
                    return openSize;
                }
                set
                {
                    if (openSize != value)
                    {
                        openSize = value;
                        OnPropertyChanged("OpenSize");
                    }
                }
            }

            public decimal Price
            {
                get
                {
                    return price;
                }
                set
                {
                    if (price != value)
                    {
                        price = value;
                        OnPropertyChanged("Price");
                    }
                }
            }
            public event PropertyChangedEventHandler PropertyChanged;
            private void OnPropertyChanged(String propertyName)
            {
                if (PropertyChanged != null)
                {

                    PropertyChanged(this, new PropertyChangedEventArgs(propertyName));

                }
            }
        }
    }
}
