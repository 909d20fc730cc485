/*
 * Holds one Times value for a calculation input, exposed as the TaoHaoData dependency property,
 * and keeps the inherited Data string in step with it through the Calculator's parse and serialize
 * methods. Any property change on TaoHaoData reserializes it into Data. DataChanged reads Data
 * back and falls back to a Times of 1 when Data is null or empty.
 */
using System.Windows;
using System.Windows.Controls;

namespace Printery.UI.Code.Calculate
{
    /// <summary>
    /// TaoHaoInputControl.xaml 的交互逻辑
    /// </summary>
    public partial class TaoHaoInputControl : BaseCalculateInputControl
    {
        public static DependencyProperty TaoHaoDataProperty = null;

        static TaoHaoInputControl()
        {
            TaoHaoDataProperty = DependencyProperty.Register("TaoHaoData", typeof(TaoHaoData), typeof(TaoHaoInputControl));
        }

        public TaoHaoInputControl()
        {
            this.InitializeComponent();
            this.TaoHaoData = new TaoHaoData() { Times = 1 };
            this.TaoHaoData.PropertyChanged += (s, e) => { OnInputDataChanged(); };

            topNode.DataContext = this;
        }

        public TaoHaoData TaoHaoData
        {
            get { return (TaoHaoData)GetValue(TaoHaoDataProperty); }
            set { SetValue(TaoHaoDataProperty, value); }
        }

        public override void DataChanged()
        {
            if (!string.IsNullOrEmpty(this.Data))
            {
                TaoHaoData data = (TaoHaoData)this.Calculator.ParseData(this.Data);

                // Only Times is copied onto the existing object, so the constructor's handler
                // stays attached and the new value flows back through SerializeData.
                this.TaoHaoData.Times = data.Times;
            }
            else
            {
                this.TaoHaoData.Times = 1;
            }
        }

        public override void SerializeData()
        {
            this.Data = this.Calculator.SerializeData(this.TaoHaoData);
        }

        private void OnInputDataChanged()
        {
            this.SerializeData();
        }


    }
}
