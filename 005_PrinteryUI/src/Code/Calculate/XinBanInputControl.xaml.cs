/*
 * Input control for XinBan jobs that exposes width, height and amount as int dependency properties
 * and mirrors them into the inherited Data string through the Calculator. A change to any of the
 * three properties immediately calls SerializeData, while DataChanged parses Data and pushes the
 * values back into the properties.
 */
using System.Windows;
using System.Windows.Controls;

namespace Printery.UI.Code.Calculate
{
    /// <summary>
    /// XinBanInputControl.xaml 的交互逻辑
    /// </summary>
    public partial class XinBanInputControl : BaseCalculateInputControl
    {
        //宽度
        public static DependencyProperty TangJinWidthProperty = null;
        //高度
        public static DependencyProperty TangJinHeightProperty = null;
        //份数
        public static DependencyProperty AmountProperty = null;
        static XinBanInputControl()
        {
            // All three properties share the same callback, which fires only when the value
            // actually changes, so setting a property to its current value does not reserialize.
            TangJinWidthProperty = DependencyProperty.Register("TangJinWidth",
                typeof(int), typeof(XinBanInputControl),
                new FrameworkPropertyMetadata(0, (d, e) =>
                {
                    var control = (XinBanInputControl)d;
                    control.OnInputDataChanged();
                }));
            TangJinHeightProperty = DependencyProperty.Register("TangJinHeight",
                typeof(int), typeof(XinBanInputControl),
                new FrameworkPropertyMetadata(0, (d, e) =>
                {
                    var control = (XinBanInputControl)d;
                    control.OnInputDataChanged();
                }));

            AmountProperty = DependencyProperty.Register("Amount",
                typeof(int), typeof(XinBanInputControl), new FrameworkPropertyMetadata(0, (d, e) =>
                {
                    var control = (XinBanInputControl)d;
                    control.OnInputDataChanged();
                }));
        }

        public XinBanInputControl()
        {
            InitializeComponent();
            this.topNode.DataContext = this;
        }

        public int TangJinWidth
        {
            get { return (int)GetValue(TangJinWidthProperty); }
            set { SetValue(TangJinWidthProperty, value); }
        }


        public int TangJinHeight
        {
            get { return (int)GetValue(TangJinHeightProperty); }
            set { SetValue(TangJinHeightProperty, value); }
        }


        public int Amount
        {
            get { return (int)GetValue(AmountProperty); }
            set { SetValue(AmountProperty, value); }
        }
        public override void DataChanged()
        {
            // Parsed values are held in a local object, so the reserialization triggered by each
            // assignment below cannot overwrite them. Each changed property still writes Data
            // mid-way: with stored height 10 and width 5 and parsed height 20 and width 8, the
            // first assignment serializes height 20 with width 5 before the next line corrects the
            // width.
            var data = (XinBanData)this.Calculator.ParseData(this.Data);
            this.TangJinHeight = data.Height;
            this.TangJinWidth = data.Width;
            this.Amount = data.Amount;
        }

        public override void SerializeData()
        {
            var xinbanData = new XinBanData();
            xinbanData.Amount = this.Amount;
            xinbanData.Width = this.TangJinWidth;
            xinbanData.Height = this.TangJinHeight;
            this.Data = this.Calculator.SerializeData(xinbanData);
        }

        private void OnInputDataChanged()
        {
            this.SerializeData();
        }
    }
}
