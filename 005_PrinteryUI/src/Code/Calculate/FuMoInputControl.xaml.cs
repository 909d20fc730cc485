/*
 * Keeps the control's one boolean, IsDouble, in step with the serialized Data string it inherits
 * from BaseCalculateInputControl. DataChanged reads Data through Calculator.ParseData as FuMoData
 * and copies IsDouble onto the control. Any change to IsDouble, whether from the UI or from
 * DataChanged, goes through OnInputDataChanged to SerializeData, which writes a new FuMoData back
 * into Data.
 */
using Printery.Model;
using System.Windows;
using System.Windows.Controls;
using Printery.Common;

namespace Printery.UI.Code.Calculate
{
    /// <summary>
    /// Interaction logic for FuMoInputControl.xaml
    /// </summary>
    public partial class FuMoInputControl : BaseCalculateInputControl
    {
        public FuMoInputControl()
        {
            InitializeComponent();

            // Bindings in the XAML resolve against the control itself, so they can reach IsDouble.
            this.topNode.DataContext = this;
        }

        #region DependencyProperty

        public bool IsDouble
        {
            get { return (bool)this.GetValue(IsDoubleProperty); }
            set { this.SetValue(IsDoubleProperty, value); }
        }
        public static DependencyProperty IsDoubleProperty = null;

        #endregion

        #region DependencyProperty 数据更改事件

        static FuMoInputControl()
        {
            // The default is false. WPF runs this callback only when the effective value changes,
            // so setting the same value again does not reserialize.
            IsDoubleProperty = DependencyProperty.Register("IsDouble", typeof(bool), typeof(FuMoInputControl), new FrameworkPropertyMetadata(false, (d, e) =>
            {
                FuMoInputControl control = (FuMoInputControl)d;
                control.OnInputDataChanged();
            }));
        }
      
        #endregion

        #region 实现基类方法

        // 数据送入控件
        public override void DataChanged()
        {
            FuMoData data = (FuMoData)Calculator.ParseData(this.Data);
            // If the parsed value differs from the current one, this assignment runs the IsDouble
            // callback, which serializes straight back into Data.
            this.IsDouble =  data.IsDouble;
        }

        // 数据序列化出来
        public override void SerializeData()
        {
            this.Data = Calculator.SerializeData(new FuMoData { IsDouble = this.IsDouble });
        }

        #endregion

        // 当控件数据发生更改后，统一经由此处序列化
        private void OnInputDataChanged()
        {
            SerializeData();
        }
    }
}
