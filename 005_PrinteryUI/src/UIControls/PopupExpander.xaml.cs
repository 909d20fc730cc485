/*
 * A header that shows and hides a popup of child elements when clicked. Children returns the popup
 * panel's own collection, so callers add items straight into it.
 */
using System.Windows;
using System.Windows.Controls;

namespace Printery.UI.UIControls {
    /// <summary>
    /// PopupExpander.xaml 的交互逻辑
    /// </summary>
    public partial class PopupExpander : UserControl {
        public static DependencyProperty HeaderProperty = null;

        static PopupExpander() {
            HeaderProperty = DependencyProperty.Register(
                "Header", typeof(string), typeof(PopupExpander));
        }

        public PopupExpander() {
            InitializeComponent();
            // This must run after InitializeComponent, which creates topNode. Bindings in topNode
            // can then resolve Header against this control.
            this.topNode.DataContext = this;
        }

        public string Header {
            get => (string)GetValue(HeaderProperty);
            set => SetValue(HeaderProperty, value);
        }

        public UIElementCollection Children {
            get { return this.spChildren.Children; }
        }

        private void HeaderClick(object sender, RoutedEventArgs e) {
            // Each click flips the popup's open state.
            this.popChildren.IsOpen = !this.popChildren.IsOpen;
        }
    }
}
