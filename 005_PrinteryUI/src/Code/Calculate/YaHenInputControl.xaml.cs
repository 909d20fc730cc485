/*
 * Binds one IsDouble flag, exposed as the YaHenData dependency property, to the chkIsDouble
 * checkbox and mirrors it into the inherited Data string through the Calculator. Each property
 * change serializes the object into Data. DataChanged parses Data and copies IsDouble back.
 */
using System.Windows;
using System.Windows.Controls;

namespace Printery.UI.Code.Calculate
{
    /// <summary>
    /// YaHenInputControl.xaml 的交互逻辑
    /// </summary>
    public partial class YaHenInputControl : BaseCalculateInputControl
    {
        public static DependencyProperty YaHenDataProperty = null;

        static YaHenInputControl()
        {
            YaHenDataProperty = DependencyProperty.Register("YaHenData", typeof(YaHenData), typeof(YaHenInputControl));
        }

        public YaHenInputControl()
        {
            this.InitializeComponent();
            this.YaHenData = new YaHenData();
            this.YaHenData.PropertyChanged += (s, e) => { SerializeData(); };

            chkIsDouble.DataContext = this;
        }

        public YaHenData YaHenData
        {
            get { return (YaHenData)GetValue(YaHenDataProperty); }
            set { SetValue(YaHenDataProperty, value); }
        }

        public override void DataChanged()
        {
            YaHenData data = (YaHenData)this.Calculator.ParseData(this.Data);

            // The flag is copied instead of replacing YaHenData, which keeps the constructor's
            // handler attached; the copy itself then triggers SerializeData.
            this.YaHenData.IsDouble = data.IsDouble;
        }

        public override void SerializeData()
        {
            this.Data = this.Calculator.SerializeData(this.YaHenData);
        }
    }
}
