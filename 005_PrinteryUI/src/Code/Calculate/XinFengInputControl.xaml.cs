/*
 * Edits one XinFengData object for a calculation input and keeps it in step with the Data string
 * held by the base control. A change reported by the object's PropertyChanged shows or hides the
 * GangDaoBan panel and the other-type price panel, then writes the object back into Data through
 * Calculator.SerializeData. DataChanged works the other way: it parses Data and copies the fields
 * into the same object, so the handler attached in the constructor stays attached.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Printery.UI.Code.Calculate
{
    /// <summary>
    /// XinFengInputControl.xaml 的交互逻辑
    /// </summary>
    public partial class XinFengInputControl : BaseCalculateInputControl
    {
        //继承了DependencyObject 实现
        public static DependencyProperty XinFengDataProperty = null;

        static XinFengInputControl()
        {
            // Registered with no default metadata, so the property holds null until the
            // constructor assigns a new object to it.
            XinFengDataProperty =DependencyProperty.Register(
                "XinFengData",
                typeof(XinFengData),
                typeof(XinFengInputControl));
        }

        public XinFengInputControl()
        {
            InitializeComponent();

            spOtherTypePrice.Visibility = Visibility.Collapsed;

            XinFengData = new XinFengData();

            
            
            // Every property change reaches SerializeData, not only changes to the two properties
            // tested here, so any edit rewrites Data.
            XinFengData.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == "HasGangDaoBan")
                {
                    if (XinFengData.HasGangDaoBan)
                    {
                        spGangDaoBan.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        spGangDaoBan.Visibility = Visibility.Collapsed;
                    }
                }
                else if (e.PropertyName == "Type")
                {
                    if (XinFengData.Type == XinFengType.Other)
                    {
                        spOtherTypePrice.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        spOtherTypePrice.Visibility = Visibility.Collapsed;
                    }
                }

                SerializeData();
            };
            

            //@inputControl 中 输入的时候需要反应到SerializeData的

            topNode.DataContext = this;

            // The handler only reacts to later changes, so both panels are set here once from the
            // new object's starting values.
            if (XinFengData.HasGangDaoBan)
            {
                spGangDaoBan.Visibility = Visibility.Visible;
            }
            else
            {
                spGangDaoBan.Visibility = Visibility.Collapsed;
            }

            if (XinFengData.Type == XinFengType.Other)
            {
                spOtherTypePrice.Visibility = Visibility.Visible;
            }
            else
            {
                spOtherTypePrice.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 控制页面显示和控制对象属性信息之间的传递
        /// </summary>
        public XinFengData XinFengData
        {
            get { return (XinFengData)GetValue(XinFengDataProperty); }
            set { SetValue(XinFengDataProperty, value); }
        }

        //加载了bomdaitaile的时候 把bomdatait的的值传给控件属性
        public override void DataChanged()
        {
            if (!string.IsNullOrEmpty(Data))
            {
                // The fields are copied one by one into the existing object rather than replacing
                // XinFengData. Replacing it would leave the PropertyChanged handler on the old
                // instance.
                XinFengData data = (XinFengData)Calculator.ParseData(Data);

                XinFengData.Type = data.Type;
                XinFengData.Price = data.Price;
                XinFengData.GangDaoBanFee = data.GangDaoBanFee;
                XinFengData.HasGangDaoBan = data.HasGangDaoBan;
            }
            else
            {
                // When Data is empty, the control falls back to type Home5, zero price, zero fee
                // and GangDaoBan on. If these setters raise PropertyChanged, the handler also
                // updates the panels and rewrites Data.
                XinFengData.Type = XinFengType.Home5;
                XinFengData.Price = 0;
                XinFengData.GangDaoBanFee = 0;
                XinFengData.HasGangDaoBan = true;
            }

        }
        /// <summary>
        /// //控件属性信息传给对象的data属性
        /// </summary>
        public override void SerializeData()
        {
            Data = Calculator.SerializeData(XinFengData);
        }
    }
}
