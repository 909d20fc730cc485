using System.Windows;
using System.Windows.Controls;
using Printery.Model;

namespace Printery.UI.UIControls
{
	/// <summary>
	/// ComradeTypeControl.xaml 的交互逻辑
	/// </summary>
	public partial class ComradeTypeControl : UserControl
	{
		private static DependencyProperty ComradeTypeProperty;

		static ComradeTypeControl()
		{
			// Registered without a change callback, so nothing reacts when ComradeType changes.
			ComradeTypeProperty = DependencyProperty.Register("ComradeType", typeof(ComradeType),
			                                                  typeof(ComradeTypeControl));
		}
        public ComradeTypeControl()
        {
            this.InitializeComponent();
        }
        public ComradeType ComradeType
        {
            get { return (ComradeType)this.GetValue(ComradeTypeControl.ComradeTypeProperty); }
            set { this.SetValue(ComradeTypeControl.ComradeTypeProperty, value); }
        }

        private void StackPanel_Loaded(object sender, RoutedEventArgs e)
        {
            // The label reads ComradeType only once, on Loaded; setting it afterwards leaves the
            // text unchanged.
            lblType.Content = Torravio.Common.EnumUtils.GetName(ComradeType);
        }
	}
}
