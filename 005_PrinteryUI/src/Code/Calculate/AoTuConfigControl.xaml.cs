/*
 * Code-behind of the embossing rule editor: the bound AoTuConfig object and the Config XML string
 * are kept in step in both directions, and Save passes the XML on through OnSaveConfig.
 */
using System.Windows;
using Torravio.Common.Xml;

namespace Printery.UI.Code.Calculate
{
    /// <summary>
    /// AoTuConfigControl.xaml 的交互逻辑: edits an AoTuConfig and keeps Config in step with it, as TaoHaoConfigControl does.
    /// </summary>
    public partial class AoTuConfigControl : BaseCalculateConfigControl
    {
        public AoTuConfigControl()
        {
            InitializeComponent();
            AoTuConfig = new AoTuConfig();
            // Every edit serializes the whole object into Config again.
            AoTuConfig.PropertyChanged += (s, e) => Config = XmlSerializeUtils.Serialize(AoTuConfig);
            topNode.DataContext = this;
        }

        public AoTuConfig AoTuConfig { get; private set; }

        public override void ConfigChanged()
        {
            // Values are copied into the existing instance so that the PropertyChanged handler
            // attached in the constructor stays attached; an empty Config resets both values to
            // their defaults.
            AoTuConfig c = string.IsNullOrEmpty(Config) ? new AoTuConfig() : XmlSerializeUtils.DeSerialize<AoTuConfig>(Config);
            AoTuConfig.KilloPrice = c.KilloPrice;
            AoTuConfig.BaseFee = c.BaseFee;
        }

        private void SaveClick(object sender, RoutedEventArgs e)
        {
            Config = XmlSerializeUtils.Serialize(AoTuConfig);
            OnSaveConfig();
        }

        private void ConfigClick(object sender, RoutedEventArgs e)
        {
            popConfig.IsOpen = true;
            // Marking the click handled stops it from routing further up the element tree.
            e.Handled = true;
        }
    }
}
