/*
 * Code-behind for a fee-entry control. It has two text-box handlers: one selects all text, and the
 * other takes the mouse-down itself so that a click only focuses the box.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Printery.UI.UIControls
{
    /// <summary>
    /// PartFeeControl.xaml 的交互逻辑
    /// </summary>
    public partial class PartFeeControl : UserControl
    {
        public PartFeeControl()
        {
            InitializeComponent();
        }

        private void TextSelectAll(object sender, RoutedEventArgs e)
        {
            if (sender is TextBox)
            {
                TextBox textBox = (TextBox)sender;
                textBox.SelectAll();
                // Marking the event handled stops it from routing further up the tree.
                e.Handled = true;
            }
        }

        private void TextPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is TextBox)
            {
                // The event is marked handled before Focus, so the TextBox never processes the
                // click and its caret placement does not undo a select-all done on focus.
                e.Handled = true;
                TextBox textBox = (TextBox)sender;
                textBox.Focus();
            }
        }
    }
}
