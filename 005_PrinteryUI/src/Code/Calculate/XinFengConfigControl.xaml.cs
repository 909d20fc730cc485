/*
 * Shows a price grid for envelope types. The constructor builds one row for each XinFengType
 * except Other. ConfigChanged copies prices from the stored XML into those rows by type, and
 * SaveClick serializes the rows into Config before calling OnSaveConfig.
 */
using System;
using System.Linq;
using System.Windows;
using Torravio.Common.Xml;

namespace Printery.UI.Code.Calculate
{
    /// <summary>
    /// XinFengConfigControl.xaml 的交互逻辑: one price per standard envelope type (其它型号 is
    /// priced where it is entered); Config is written on save.
    /// </summary>
    public partial class XinFengConfigControl : BaseCalculateConfigControl
    {
        public XinFengConfigControl()
        {
            InitializeComponent();
            XinFengConfig = new XinFengConfig();
            // Rows are built from the enum, so a stored config with fewer rows, or rows in another
            // order, still shows every type.
            foreach (XinFengType type in Enum.GetValues(typeof(XinFengType)))
                if (type != XinFengType.Other)
                    XinFengConfig.Prices.Add(new XinFengPriceConfig { Type = type });
            topNode.DataContext = this;
        }

        public XinFengConfig XinFengConfig { get; private set; }

        public override void ConfigChanged()
        {
            XinFengConfig c = string.IsNullOrEmpty(Config) ? new XinFengConfig() : XmlSerializeUtils.DeSerialize<XinFengConfig>(Config);
            // A type missing from the stored rows gets 0, and stored rows for types not in the
            // grid are dropped. The rows are updated in place so the bound items stay the same.
            foreach (XinFengPriceConfig row in XinFengConfig.Prices)
                row.Price = c.Prices.Where(d => d.Type == row.Type).Select(d => d.Price).FirstOrDefault();
        }

        private void SaveClick(object sender, RoutedEventArgs e)
        {
            Config = XmlSerializeUtils.Serialize(XinFengConfig);
            OnSaveConfig();
        }

        private void ConfigClick(object sender, RoutedEventArgs e)
        {
            popConfig.IsOpen = true;
            e.Handled = true;
        }
    }
}
