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
		private static DependencyProperty CormadeTypeProperty;

		static ComradeTypeControl()
		{
			// Registered without a change callback, so nothing reacts when CormadeType changes.
			CormadeTypeProperty = DependencyProperty.Register("CormadeType", typeof(ComradeType),
			                                                  typeof(ComradeTypeControl));
		}
        public ComradeTypeControl()
        {
            this.InitializeComponent();
        }
        public ComradeType CormadeType
        {
            get { return (ComradeType)this.GetValue(ComradeTypeControl.CormadeTypeProperty); }
            set { this.SetValue(ComradeTypeControl.CormadeTypeProperty, value); }
        }

        private void StackPanel_Loaded(object sender, RoutedEventArgs e)
        {
            // The label reads CormadeType only once, on Loaded; setting it afterwards leaves the
            // text unchanged.
            lblType.Content = Torravio.Common.EnumUtils.GetName(CormadeType);
        }
	}
}
