using System.Windows;
using System.Windows.Controls;

namespace Printery.UI.Code.Calculate
{
    /// <summary>
    /// 工序输入控件基类: Data holds the calculator's input as XML. DataChanged pushes it into the
    /// control, SerializeData writes the control's input back into it.
    /// </summary>
    public class BaseCalculateInputControl : UserControl
    {
        public static DependencyProperty DataProperty = null;
        static BaseCalculateInputControl()
        {
            DataProperty = DependencyProperty.Register("Data", typeof(string), typeof(BaseCalculateInputControl),
                new FrameworkPropertyMetadata((d, e) => ((BaseCalculateInputControl)d).DataChanged()));
        }

        public string Data
        {
            get { return (string)GetValue(DataProperty); }
            set { SetValue(DataProperty, value); }
        }

        public virtual void DataChanged()
        {
        }

        public virtual void SerializeData()
        {
        }

        public Calculator Calculator { get; set; }

        public Model.PostProcessType PostProcessType { get; set; }
    }
}
