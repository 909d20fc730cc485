/*
 * Input control for ZhanDai jobs that binds topNode to a ZhanDaiData object and reserializes it
 * into the inherited Data string through the Calculator on every property change of that object;
 * DataChanged parses Data and copies the values back.
 */
using System.Windows;
using System.Windows.Controls;
using Printery.Model;
using Printery.Bll;


namespace Printery.UI.Code.Calculate
{
    /// <summary>
    /// ZhanDaiInputControl.xaml 的交互逻辑
    /// </summary>
    public partial class ZhanDaiInputControl : BaseCalculateInputControl
    {
        //占带数据
        public static DependencyProperty ZhanDaiDataProperty = null;
        static ZhanDaiInputControl()
        {
            // Registered without a change callback, so assigning a new ZhanDaiData object leaves
            // it without the serialize handler hooked up in the constructor.
            ZhanDaiDataProperty = DependencyProperty.Register("ZhanDaiData",
                typeof(ZhanDaiData), typeof(ZhanDaiInputControl), new FrameworkPropertyMetadata());
        }
        public ZhanDaiInputControl()
        {
            InitializeComponent();
            this.ZhanDaiData = new ZhanDaiData();
            this.ZhanDaiData.PropertyChanged += (s, e) =>
                {
                    this.SerializeData();
                };
            this.topNode.DataContext = this;
        }

        public ZhanDaiData ZhanDaiData
        {
            get { return (ZhanDaiData)GetValue(ZhanDaiDataProperty); }
            set { SetValue(ZhanDaiDataProperty, value); }
        }
        public override void DataChanged()
        {
            // Fields are copied into the existing instance for that reason, and each assignment
            // that raises PropertyChanged triggers a reserialization.
            var zhandaiData = (ZhanDaiData)this.Calculator.ParseData(this.Data);
            this.ZhanDaiData.Price = zhandaiData.Price;
            this.ZhanDaiData.GangDaoBanFee = zhandaiData.GangDaoBanFee;
            this.ZhanDaiData.HasGangDaoBan = zhandaiData.HasGangDaoBan;
        }

        public override void SerializeData()
        {
            this.Data = this.Calculator.SerializeData(this.ZhanDaiData);
        }
    }
}
