/*
 * Binds a WPF input form to a ShouTiDaiData and round-trips it through the calculator's data
 * string. Every property change is serialized into Data, and DataChanged copies a parsed string
 * back into the bound object field by field.
 */
namespace Printery.UI.Code.Calculate
{
    /// <summary>
    /// ShouTiDaiInputControl.xaml 的交互逻辑: edits a ShouTiDaiData and keeps Data in step with it, as YaWenInputControl does.
    /// </summary>
    public partial class ShouTiDaiInputControl : BaseCalculateInputControl
    {
        public ShouTiDaiInputControl()
        {
            InitializeComponent();
            ShouTiDaiData = new ShouTiDaiData();
            ShouTiDaiData.PropertyChanged += (s, e) => SerializeData();
            topNode.DataContext = this;
        }

        public ShouTiDaiData ShouTiDaiData { get; private set; }

        public override void DataChanged()
        {
            ShouTiDaiData data = (ShouTiDaiData)Calculator.ParseData(Data);
            // The values are copied into the existing object so the binding stays attached; any
            // assignment that raises PropertyChanged triggers SerializeData again.
            ShouTiDaiData.PageType = data.PageType;
            ShouTiDaiData.CordType = data.CordType;
        }

        public override void SerializeData()
        {
            Data = Calculator.SerializeData(ShouTiDaiData);
        }
    }
}
