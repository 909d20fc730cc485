namespace Printery.UI.Code.Calculate
{
    /// <summary>
    /// YaWenInputControl.xaml 的交互逻辑: edits a YaWenData and keeps Data in step with it, as ZheYeInputControl does.
    /// </summary>
    public partial class YaWenInputControl : BaseCalculateInputControl
    {
        public YaWenInputControl()
        {
            InitializeComponent();
            YaWenData = new YaWenData();
            YaWenData.PropertyChanged += (s, e) => SerializeData();
            topNode.DataContext = this;
        }

        public YaWenData YaWenData { get; private set; }

        public override void DataChanged()
        {
            YaWenData data = (YaWenData)Calculator.ParseData(Data);
            YaWenData.IsDouble = data.IsDouble;
        }

        public override void SerializeData()
        {
            Data = Calculator.SerializeData(YaWenData);
        }
    }
}
