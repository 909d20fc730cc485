/*
 * Code-behind for a dialog window whose only behavior is closing itself when its button's Click
 * handler runs.
 */
using System.Windows;
using System.Windows.Controls;

namespace Printery.UI
{
    /// <summary>
    /// AboutWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AboutWindow : Window
    {
        public AboutWindow()
        {
            InitializeComponent();
        }

        //确定按钮事件
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
