namespace Printery.UI.Code.Calculate
{
    /// <summary>
    /// GangDaoBanInputControl.xaml 的交互逻辑: edits a GangDaoBanData and keeps Data in step with it, as ZheYeInputControl does.
    /// </summary>
    public partial class GangDaoBanInputControl : BaseCalculateInputControl
    {
        public GangDaoBanInputControl()
        {
            InitializeComponent();
            GangDaoBanData = new GangDaoBanData();
            GangDaoBanData.PropertyChanged += (s, e) => SerializeData();
            topNode.DataContext = this;
        }

        public GangDaoBanData GangDaoBanData { get; private set; }

        public override void DataChanged()
        {
            GangDaoBanData data = (GangDaoBanData)Calculator.ParseData(Data);
            GangDaoBanData.Fee = data.Fee;
        }

        public override void SerializeData()
        {
            Data = Calculator.SerializeData(GangDaoBanData);
        }
    }
}
