/*
 * Lets the user open a popup of a customer's existing orders and pick one. Setting Customer
 * reloads the orders through ProcessingBll and enables the button only when some exist. The
 * enabled state in turn swaps the button icon, deferred through the Dispatcher and skipped before
 * Loaded. Choosing a row closes the popup and raises CustomerOrderSelected with the order and its
 * customer.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using Printery.Bll;
using Printery.Model;
using Bll;

namespace Printery.UI.UIControls
{
    public partial class QuotationControl : UserControl
    {
        public event EventHandler<CustomerOrderSelectedEventArgs> CustomerOrderSelected;

        int customer=0;

        public QuotationControl()
        {
            InitializeComponent();
            // A change made before Loaded skipped the icon swap, so Loaded does it once more.
            Loaded += (s, e) => btnQuotation_IsEnabledChanged(btnQuotation, default(DependencyPropertyChangedEventArgs));
        }

        private void btnQuotation_Click(object sender, RoutedEventArgs e)
        {
            popQuotation.IsOpen = true;
        }

        public int Customer
        {
            get { return customer; }
            // The setter reloads even when the value is unchanged, so assigning the same customer
            // again refreshes the order list.
            set { customer = value; CustomerChanged();}
        }

        private void CustomerChanged()
        {
            // Customer 0 clears the order list and disables the button.
            if (customer == 0)
            {
                dgOrders.ItemsSource = null;
                btnQuotation.ToolTip = null;
                btnQuotation.IsEnabled = false;
            }
            else
            {
                ProcessingBll bll = BllFactory.GetBll<ProcessingBll>();
                List<Processing> list = bll.GetCustomerOrder(Customer);
                // When the customer has no orders, the button is disabled and its tooltip cleared.
                if (list.Count > 0)
                {
                    dgOrders.ItemsSource = list;
                    btnQuotation.ToolTip = "该客户有报价单，点击查看";
                    btnQuotation.IsEnabled = true;
                }
                else
                {
                    btnQuotation.ToolTip = null;
                    btnQuotation.IsEnabled = false;
                }
            }
        }

        private void btnQuotation_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Before Loaded the icon is left as the disabled image set in XAML; Loaded redoes the
            // swap.
            if (!this.IsLoaded) return;
            
            // BeginInvoke queues the swap so that it reads IsEnabled after the current change has
            // finished. The call from Loaded passes default event args, which this handler never
            // reads.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (btnQuotation.IsEnabled)
                {
                    imgIcon.Source = new BitmapImage(new Uri("/Images/fee.png", UriKind.Relative));
                }
                else
                {
                    imgIcon.Source = new BitmapImage(new Uri("/Images/fee_hb.png", UriKind.Relative));
                }
            }));
        }

        private void dgOrders_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Processing order = dgOrders.SelectedItem as Processing;
            if (order != null)
            {
                // The popup closes and the event fires only when a handler is attached; otherwise
                // a selection leaves the popup open.
                if (CustomerOrderSelected != null)
                {
                    popQuotation.IsOpen = false;
                    // Customer comes from the selected order itself, not from this control's
                    // Customer property.
                    CustomerOrderSelected(this, new CustomerOrderSelectedEventArgs() { Customer = order.Customer, Order = order });
                }
            }
        }
    }

    public class CustomerOrderSelectedEventArgs : EventArgs
    {
        public int Customer
        {
            get;
            set;
        }

        public Printery.Model.Processing Order
        {
            get;
            set;
        }
    }
}
