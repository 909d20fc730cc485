/*
 * Binds a WPF input form to a TangJinData and round-trips it through the calculator's data string.
 * Each property change is serialized into Data, and DataChanged copies a parsed string back into
 * the bound object field by field.
 */
namespace Printery.UI.Code.Calculate
{
    /// <summary>
    /// TangJinInputControl.xaml 的交互逻辑: edits a TangJinData and keeps Data in step with it, as ZheYeInputControl does.
    /// </summary>
    public partial class TangJinInputControl : BaseCalculateInputControl
    {
        public TangJinInputControl()
        {
            InitializeComponent();
            TangJinData = new TangJinData();
            TangJinData.PropertyChanged += (s, e) => SerializeData();
            topNode.DataContext = this;
        }

        public TangJinData TangJinData { get; private set; }

        public override void DataChanged()
        {
            TangJinData data = (TangJinData)Calculator.ParseData(Data);
            // The fields are copied one at a time rather than replacing TangJinData, so the form's
            // binding and the PropertyChanged handler stay on the same object.
            TangJinData.Width = data.Width;
            TangJinData.Height = data.Height;
            TangJinData.IsFuMo = data.IsFuMo;
        }

        public override void SerializeData()
        {
            Data = Calculator.SerializeData(TangJinData);
        }
    }
}
