/*
 * A label that states how many front and back plates a templet has. Its two integer dependency
 * properties share one rebuild routine, so a change to either redraws the text from both current
 * values. Content and ToolTip always get the same string.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Printery.Model;
using Torravio.Common;
using Printery.Bll;
using Bll;
using Printery.UI.Code.Calculate;
using Printery.UI.Code;
namespace Printery.UI.UIControls
{
    /// <summary>
    /// TempletAmountControl.xaml 的交互逻辑
    /// </summary>
    public partial class TempletAmountControl : System.Windows.Controls.Label
    {
        public static DependencyProperty ObverseAmountProperty = null;

        public int ObverseAmount { get { return (int)GetValue(ObverseAmountProperty); } set { SetValue(ObverseAmountProperty, value); } }

        public static DependencyProperty ReverseAmountProperty = null;

        public int ReverseAmount { get { return (int)GetValue(ReverseAmountProperty); } set { SetValue(ReverseAmountProperty, value); } }

        static TempletAmountControl()
        {
            // Both callbacks call AmountChanged, which reads the two properties fresh, so the
            // order in which they are set does not matter.
            ObverseAmountProperty = DependencyProperty.Register("ObverseAmount", typeof(int), typeof(TempletAmountControl), new FrameworkPropertyMetadata((d, e) =>
            {
                TempletAmountControl ctrl = (TempletAmountControl)d;
                ctrl.AmountChanged();
            }));

            ReverseAmountProperty = DependencyProperty.Register("ReverseAmount", typeof(int), typeof(TempletAmountControl), new FrameworkPropertyMetadata((d, e) =>
            {
                TempletAmountControl ctrl = (TempletAmountControl)d;
                ctrl.AmountChanged();
            }));
        }

        public TempletAmountControl()
        {
            InitializeComponent();
        }

        private void AmountChanged()
        {
            StringBuilder sb = new StringBuilder();
            // Only counts above zero are shown: ObverseAmount 2 and ReverseAmount 0 give just the
            // front-side text.
            if (ObverseAmount > 0)
            {
                sb.AppendFormat("正面{0}块 ", ObverseAmount);
            }
            if (ReverseAmount > 0)
            {
                sb.AppendFormat("反面{0}块 ", ReverseAmount);
            }
            // Each piece ends with a space that TrimEnd removes, and when both counts are zero or
            // less the label and its tooltip become empty.
            this.ToolTip = this.Content = sb.ToString().TrimEnd();
        }
    }
}
