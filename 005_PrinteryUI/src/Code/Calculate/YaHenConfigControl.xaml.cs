/*
 * Edits a YaHenConfig (base fee, price, price paper count and a list of YaHenPriceConfig rows) and
 * mirrors it into the base control's Config string in both directions. Edits to the object, to any
 * row added to Prices, or to the list itself serialize the object into Config. ConfigChanged
 * deserializes Config back into the same object. The updating flag is set around each of these
 * writes so that any call they trigger on the other side returns early, which keeps the two
 * directions from calling each other in a loop.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Specialized;

using Torravio.Common.Xml;

namespace Printery.UI.Code.Calculate
{
    /// <summary>
    /// YaHenConfigControl.xaml 的交互逻辑
    /// </summary>
    public partial class YaHenConfigControl : BaseCalculateConfigControl
    {
        public YaHenConfig YaHenConfig
        {
            get;
            set;
        }

        //！！False时更新Config.  更新Config会触发ConfigChanged，为了防止循环，加入此属性控制

        private bool updating = false;

        //只会运行一次，用来初始化类。
        static YaHenConfigControl()
        {
        }

        public YaHenConfigControl()
        {
            InitializeComponent();

            // PricePapers starts at 1000. ConfigChanged uses the same default when Config is empty
            // or deserializes to null.
            YaHenConfig = new YaHenConfig() { PricePapers = 1000 };

            YaHenConfig.PropertyChanged += (s, e) =>
            {
                if (updating)
                {
                    return;
                }

                try
                {
                    updating = true;
                    Config = YaHenConfig.Serialize();

                }
                finally
                {
                    updating = false;
                }
            };

            // A row gets its change handler only through an Add notification, so rows already in
            // Prices before this subscription get no handler.
            YaHenConfig.Prices.CollectionChanged += (s, e) =>
                {
                    if (e.Action == NotifyCollectionChangedAction.Add)
                    {
                        foreach (YaHenPriceConfig priceConfig in e.NewItems)
                        {
                            priceConfig.PropertyChanged += (ps, pe) =>
                                {
                                    if (updating)
                                    {
                                        return;
                                    }

                                    try
                                    {
                                        updating = true;
                                        Config = YaHenConfig.Serialize();
                                    }
                                    finally
                                    {
                                        updating = false;
                                    }
                                };
                        }
                    }

                    // This runs for every list action, including removals. While ConfigChanged is
                    // refilling the list, the flag skips the write, but the Add branch above still
                    // attaches handlers to the refilled rows.
                    if (!updating)
                    {
                        try
                        {
                            updating = true;
                            Config = YaHenConfig.Serialize();
                        }
                        finally
                        {
                            updating = false;
                        }
                    }
                };

            topNode.DataContext = this;
        }

        public override void ConfigChanged()
        {
            if (updating)
            {
                return;
            }
            //ui刷新数据
            try
            {
                updating = true;
                YaHenConfig config = null;
                // An empty Config and a null deserialization result both fall back to a fresh
                // object with PricePapers 1000, instead of keeping the current values.
                if (!string.IsNullOrEmpty(Config))
                {
                    config = Config.DeSerialize<YaHenConfig>();
                }

                if (config == null)
                {
                    config = new YaHenConfig() { PricePapers = 1000 };
                }

                // The existing object is refilled rather than replaced, because the constructor's
                // handlers are attached to this instance and the YaHenConfig property raises no
                // change notice of its own.
                YaHenConfig.Prices.Clear();

                foreach (var p in config.Prices)
                {
                    YaHenConfig.Prices.Add(p);
                }

                YaHenConfig.BaseFee = config.BaseFee;
                YaHenConfig.Price = config.Price;
                YaHenConfig.PricePapers = config.PricePapers;
            }
            finally
            {
                updating = false;
            }
        }

        private void SaveClick(object sender, RoutedEventArgs e)
        {
            // Serializes directly, without setting the updating flag, then signals the save
            // through OnSaveConfig.
            string config = YaHenConfig.Serialize();

            Config = config;

            OnSaveConfig();
        }

        private void ConfigClick(object sender, RoutedEventArgs e)
        {
            popConfig.IsOpen = true;

            // Marks the click as handled, so the routed event goes no further once the popup is
            // open.
            e.Handled = true;
        }

        private void DeleteClick(object sender, RoutedEventArgs e)
        {
            // The row to delete comes from the clicked control's Tag. A sender whose Tag is not a
            // YaHenPriceConfig does nothing.
            YaHenPriceConfig yaHenPriceConfig = ((Control)sender).Tag as YaHenPriceConfig;

            if (yaHenPriceConfig != null && YaHenConfig.Prices != null && YaHenConfig.Prices.Count > 0)
            {
                YaHenConfig.Prices.Remove(yaHenPriceConfig);
            }
        }

        private void AddClick(object sender, RoutedEventArgs e)
        {
            // A new row defaults to 1000 papers. Adding it goes through the Add branch in the
            // constructor, which hooks the row's changes and rewrites Config.
            YaHenPriceConfig yaHenPriceConfig = new YaHenPriceConfig() { Papers = 1000 };

            YaHenConfig.Prices.Add(yaHenPriceConfig);
        }

        
    }
}
