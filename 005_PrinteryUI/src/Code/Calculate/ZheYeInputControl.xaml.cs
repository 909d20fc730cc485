/*
 * Keeps an editable ZheYeData object and the serialized Data string held by the base input control
 * in step. Any property change on ZheYeData re-serializes it through the Calculator into Data.
 * When DataChanged is called, Data is parsed back and its Times value is copied into the existing
 * object.
 */
using System.Windows;
using System.Windows.Controls;

namespace Printery.UI.Code.Calculate
{
    /// <summary>
    /// ZheYeInputControl.xaml 的交互逻辑
    /// </summary>
    public partial class ZheYeInputControl : BaseCalculateInputControl
    {
        public static DependencyProperty ZheYeDataProperty = null;

        public ZheYeData ZheYeData
        {
            get { return (ZheYeData)GetValue(ZheYeDataProperty); }
            set { SetValue(ZheYeDataProperty, value); }
        }

        static ZheYeInputControl()
        {
            ZheYeDataProperty = DependencyProperty.Register("ZheYeData", typeof(ZheYeData),typeof(ZheYeInputControl),new FrameworkPropertyMetadata());
        }

        public ZheYeInputControl()
        {
            InitializeComponent();
            // Each control gets its own ZheYeData, and the PropertyChanged handler below is
            // attached to this one instance only.
            this.ZheYeData = new ZheYeData();
            this.ZheYeData.PropertyChanged += (s,e) => 
            {
                this.SerializeData();
            };
            this.topNode.DataContext = this;
        }

        public override void DataChanged()
        {
            ZheYeData data = (ZheYeData)this.Calculator.ParseData(this.Data);
            // Only Times is copied, so the instance stays the same. Assigning the parsed object
            // instead would leave the new object without the PropertyChanged handler, and later
            // edits would stop being serialized.
            this.ZheYeData.Times = data.Times;
        }

        public override void SerializeData()
        {
            this.Data = this.Calculator.SerializeData(this.ZheYeData);
        }
    }
}
