namespace Printery.UI.Code.Calculate
{
    /// <summary>
    /// AoTuInputControl.xaml 的交互逻辑: edits an AoTuData and keeps Data in step with it, as YaWenInputControl does.
    /// </summary>
    public partial class AoTuInputControl : BaseCalculateInputControl
    {
        public AoTuInputControl()
        {
            InitializeComponent();
            AoTuData = new AoTuData();
            AoTuData.PropertyChanged += (s, e) => SerializeData();
            topNode.DataContext = this;
        }

        public AoTuData AoTuData { get; private set; }

        public override void DataChanged()
        {
            AoTuData data = (AoTuData)Calculator.ParseData(Data);
            AoTuData.Width = data.Width;
            AoTuData.Height = data.Height;
        }

        public override void SerializeData()
        {
            Data = Calculator.SerializeData(AoTuData);
        }
    }
}
