/*
 * Menu click handlers, each building one window and passing this window to ShowDialog; no handler
 * reads anything back from the window it opened.
 */
using System.Windows;
using Printery.Model;

namespace Printery.UI
{
    /// <summary>
    /// Opens each of the program's windows with this window as owner.
    /// </summary>
    public partial class MainWindow : BaseWindow
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        private void NewQuoteClick(object sender, RoutedEventArgs e)
        {
            // No ID is set on the new quote here; while its ProcessingID stays at or below zero,
            // ProcessingExtension.Load fetches nothing and Save adds a new record.
            new ProcessingWindow(new Processing { Type = ProcessingType.Order }).ShowDialog(this);
        }

        private void TempletClick(object sender, RoutedEventArgs e)
        {
            new TempletQueryWindow().ShowDialog(this);
        }

        private void CustomerClick(object sender, RoutedEventArgs e)
        {
            // Customers, suppliers and factories share ComradeWindow; the ComradeType set in the
            // initializer picks which kind it manages.
            new ComradeWindow { ComradeType = ComradeType.Customer }.ShowDialog(this);
        }

        private void SupplierClick(object sender, RoutedEventArgs e)
        {
            new ComradeWindow { ComradeType = ComradeType.Supplier }.ShowDialog(this);
        }

        private void FactoryClick(object sender, RoutedEventArgs e)
        {
            new ComradeWindow { ComradeType = ComradeType.Factory }.ShowDialog(this);
        }

        private void MaterialClick(object sender, RoutedEventArgs e)
        {
            new MaterialWindow().ShowDialog(this);
        }

        private void OpenSizeClick(object sender, RoutedEventArgs e)
        {
            new OpenSizeWindow().ShowDialog(this);
        }

        private void DefaultExpressionClick(object sender, RoutedEventArgs e)
        {
            new DefaultExpressionWindow().ShowDialog(this);
        }

        private void ConfigClick(object sender, RoutedEventArgs e)
        {
            new ConfigWindow().ShowDialog(this);
        }

        private void RegistClick(object sender, RoutedEventArgs e)
        {
            new RegistWindow().ShowDialog(this);
        }

        private void AboutClick(object sender, RoutedEventArgs e)
        {
            // About sets Owner itself and calls the plain WPF ShowDialog, which shows it modally.
            new AboutWindow { Owner = this }.ShowDialog();
        }
    }
}
