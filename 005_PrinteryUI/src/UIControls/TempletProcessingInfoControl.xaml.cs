/*
 * Label that shows a processing record's time and code for the id held in its Processing property,
 * reloading through the business layer on every value change.
 */
using System.Windows;
using System.Windows.Controls;
using Printery.Bll;
using Printery.Model;

namespace Printery.UI.UIControls
{
	/// <summary>
	/// TempletProcessingInfoControl.xaml 的交互逻辑
	/// </summary>
	public partial class TempletProcessingInfoControl : Label
	{
		#region 依赖属性定义
		public static DependencyProperty ProcessingProperty = null;

		static TempletProcessingInfoControl()
		{
			ProcessingProperty = DependencyProperty.Register("Processing",
				typeof(int), typeof(TempletProcessingInfoControl),
				new FrameworkPropertyMetadata((d, e) =>
				                              	{
				                              		var control = (TempletProcessingInfoControl) d;
				                              		control.ProcessingChanged();
				                              	}));
		}
		#endregion

		#region 构造
		public TempletProcessingInfoControl ()
		{
			InitializeComponent();
		}
		#endregion
		#region 属性
		/// <summary>
		/// 订单ID
		/// </summary>
		public int Processing
		{
			get { return (int) GetValue(ProcessingProperty); }
			set { SetValue(ProcessingProperty, value); }
		}
		#endregion
		#region 方法
		private void ProcessingChanged()
		{
			Processing processing = null;
			// Ids of zero or below skip the lookup; they, like an id with no record, clear the
			// text and tooltip.
			if (Processing > 0)
			{
				var bll = BllFactory.GetBll<global::Bll.ProcessingBll>();
				processing = bll.GetProcessing(Processing);
			}
			if (processing != null)
			{
				// Arguments are used out of order: the order time, to the minute, comes first and
				// the processing code follows in parentheses.
				var info = string.Format("{1:yyyy-MM-dd HH:mm}({0})", processing.ProcessingCode, processing.OrderTime);
				Content = info;
				ToolTip = info;
			}
			else
			{
				Content = "";
				ToolTip = null;
			}
		}
		#endregion

	}
}
