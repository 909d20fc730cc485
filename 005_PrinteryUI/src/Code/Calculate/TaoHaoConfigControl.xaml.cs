/*
 * Edits a TaoHaoConfig in a popup and keeps Config, its XML form, up to date. Each property change
 * reserializes the object, and ConfigChanged copies a deserialized Config back into the bound
 * object. SaveClick writes Config once more before calling OnSaveConfig.
 */
using System.Windows;
using Torravio.Common.Xml;

namespace Printery.UI.Code.Calculate
{
    /// <summary>
    /// TaoHaoConfigControl.xaml 的交互逻辑: edits a TaoHaoConfig and keeps Config in step with it, as ZhanDaiConfigControl does.
    /// </summary>
    public partial class TaoHaoConfigControl : BaseCalculateConfigControl
    {
        public TaoHaoConfigControl()
        {
            InitializeComponent();
            TaoHaoConfig = new TaoHaoConfig();
            TaoHaoConfig.PropertyChanged += (s, e) => Config = XmlSerializeUtils.Serialize(TaoHaoConfig);
            topNode.DataContext = this;
        }

        public TaoHaoConfig TaoHaoConfig { get; private set; }

        public override void ConfigChanged()
        {
            // A null or empty Config yields a fresh config, so the fields fall back to their
            // defaults.
            TaoHaoConfig c = string.IsNullOrEmpty(Config) ? new TaoHaoConfig() : XmlSerializeUtils.DeSerialize<TaoHaoConfig>(Config);
            // The values are copied into the bound object rather than replacing it, so the
            // bindings and the PropertyChanged handler stay attached.
            TaoHaoConfig.TemplatePrice = c.TemplatePrice;
            TaoHaoConfig.KilloPrice = c.KilloPrice;
            TaoHaoConfig.BaseFee = c.BaseFee;
        }

        private void SaveClick(object sender, RoutedEventArgs e)
        {
            Config = XmlSerializeUtils.Serialize(TaoHaoConfig);
            OnSaveConfig();
        }

        private void ConfigClick(object sender, RoutedEventArgs e)
        {
            popConfig.IsOpen = true;
            // Marking the click as handled stops it from bubbling further.
            e.Handled = true;
        }
    }
}
