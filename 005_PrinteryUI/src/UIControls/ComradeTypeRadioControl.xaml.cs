/*
 * Radio-button editor for a ComradeType value that syncs both ways: checking a button writes the
 * matching type to the dependency property, and a property change checks the matching button.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using Printery.Model;

namespace Printery.UI.UIControls
{
	/// <summary>
	/// ComradeTypeRadioControl.xaml 的交互逻辑
	/// </summary>
	public partial class ComradeTypeRadioControl : UserControl
	{
		public static DependencyProperty ComradeTypeProperty = null;

		static ComradeTypeRadioControl()
		{
			var metadata = new FrameworkPropertyMetadata();
			// Fires only on a real value change, so the enum's default value checks no button
			// until the property is set to something else.
			metadata.PropertyChangedCallback = (d, e) =>
														{
															Debug.WriteLine("PropertyChangedCallback:" + e.NewValue);
															var control = (ComradeTypeRadioControl) d;
															control.ComradeTypeChanged((ComradeType) e.NewValue);
														};
			ComradeTypeProperty = DependencyProperty.Register("ComradeType",
				typeof (ComradeType), typeof (ComradeTypeRadioControl), metadata);
		}

		public ComradeType ComradeType
		{
			get { return (ComradeType) GetValue(ComradeTypeProperty); }
			set { SetValue(ComradeTypeProperty, value); }
		}

		public ComradeTypeRadioControl()
		{
			InitializeComponent();
		}
		private void ComradeType_Checked(object sender, RoutedEventArgs e)
		{
			// Setting the property from here re-enters ComradeTypeChanged, which sets IsChecked on
			// the already checked button; that raises no second Checked event, so the loop stops.
			if (radSupplier == sender)
				SetValue(ComradeTypeProperty, ComradeType.Supplier);
			else if (radCustomer == sender)
				SetValue(ComradeTypeProperty, ComradeType.Customer);
			else if (radFactory == sender)
				SetValue(ComradeTypeProperty, ComradeType.Factory);
		}

		private void ComradeTypeChanged(ComradeType type)
		{
			switch (type)
			{
				case ComradeType.Customer:
					radCustomer.IsChecked = true;
					break;
				case ComradeType.Factory:
					radFactory.IsChecked = true;
					break;
				case ComradeType.Supplier:
					radSupplier.IsChecked = true;
					break;
			}
		}

	}
}
