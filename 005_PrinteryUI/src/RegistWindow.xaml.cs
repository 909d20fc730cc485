/*
 * Registration dialog that copies company, contact details and how the user heard of the software
 * into CustomerStatistics.Customer and saves it. Saving needs a company name and a selected
 * source; the Other source also stores free text from a box that OtherChecked shows only while
 * that option is checked. Cancel marks the registration as cancelled and saves instead. Both paths
 * close the window even when saving throws.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using Printery.UI.Code.Statistics;

namespace Printery.UI
{
    /// <summary>
    /// Interaction logic for RegistWindow.xaml
    /// </summary>
    public partial class RegistWindow : Printery.UI.BaseWindow
    {
        public RegistWindow()
        {
            this.InitializeComponent();
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Only the company name is required; the contact fields are stored as typed, empty or
            // not.
            if (string.IsNullOrEmpty(txtCompany.Text))
            {
                ShowInfo("请输入您的公司名称，谢谢。", "系统提示");
                return;
            }
            KnowWay? knowWay = GetKnowWay();
            if (!knowWay.HasValue)
            {
                ShowInfo("请告诉我们您是怎么知道本软件的？","系统提示");
                return;
            }
            CustomerStatistics.Customer.IsCancellRegist = false;
            CustomerStatistics.Customer.Customer.Company = txtCompany.Text;
            CustomerStatistics.Customer.Customer.Linkman = txtLinkman.Text;
            CustomerStatistics.Customer.Customer.Linktel = txtLinktel.Text;
            CustomerStatistics.Customer.Customer.Email = txtEmail.Text;
            CustomerStatistics.Customer.Customer.Address = txtAddress.Text;
            CustomerStatistics.Customer.Customer.KnowWay = knowWay;
            // OtherKnowWay is written only for the Other source; for any other source the previous
            // value is kept.
            if (CustomerStatistics.Customer.Customer.KnowWay.HasValue &&
                CustomerStatistics.Customer.Customer.KnowWay.Value == KnowWay.Other)
            {
                CustomerStatistics.Customer.Customer.OtherKnowWay = txtOtherWay.Text;
            }
            CustomerStatistics.Customer.Customer.IsRegistry = true;
            CustomerStatistics.Customer.Customer.IsUpload = false;
            // A save failure is only logged: the finally block still shows the thank-you message
            // and closes the window.
            try
            {
                CustomerStatistics.Save(CustomerStatistics.Customer); 
            }
            catch (Exception exp)
            {
                log.Error("注册失败", exp);
            }
            finally
            {
                ShowInfo("感谢您使用本软件。如有任何疑问请联系我们。\n\n更多信息请访问 www.printsoft.example",
                    "感谢使用");
                this.Close();
            }
        }

        /// <summary>
        /// Each radio button is checked in turn and a later checked one overwrites an earlier one;
        /// with none checked the result is null, which blocks saving.
        /// </summary>
        private KnowWay? GetKnowWay()
        {
            KnowWay? knowWay = null;
            if (radFirend.IsChecked.Value)
                knowWay = KnowWay.Firend;
            if (radSite.IsChecked.Value)
                knowWay = KnowWay.Site;
            if (radDownSite.IsChecked.Value)
                knowWay = KnowWay.DownSite;
            if (radOther.IsChecked.Value)
                knowWay = KnowWay.Other;
            return knowWay;
        }

        private void btnCancell_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                CustomerStatistics.Customer.IsCancellRegist = true; 
                CustomerStatistics.Save(CustomerStatistics.Customer);
            }
            catch (Exception exp)
            {
                // A failed save on cancel is written only to debug output; the window still
                // closes.
                Debug.WriteLine(exp);
            }
            finally
            {
                this.Close();
            }
        }

        private void OtherChecked(object sender, RoutedEventArgs e)
        {
            // The box follows radOther's current state, so it is shown while Other is checked and
            // collapsed otherwise.
            if (radOther.IsChecked.Value)
            {
                txtOtherWay.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                txtOtherWay.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        private void WindowLoad(object sender, RoutedEventArgs e)
        {
            // Focus starts in the company box, the one required field.
            txtCompany.Focus();
        }
    }
}
