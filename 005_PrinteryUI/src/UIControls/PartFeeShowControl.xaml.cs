/*
 * Code-behind for a user control with no logic beyond loading its XAML.
 */
using System.Windows.Controls;

namespace Printery.UI.UIControls
{
	/// <summary>
	/// PartFeeShowControl.xaml 的交互逻辑
	/// </summary>
	public partial class PartFeeShowControl : UserControl
	{
		public PartFeeShowControl ()
		{
			this.InitializeComponent();
		}
	}
}
