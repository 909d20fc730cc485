/*
 * Lists stored processing templates in a grid loaded from ProcessingBll when the window is built.
 * The user can open a copy of a template in ProcessingWindow or delete one after confirming. Row
 * buttons carry their Processing in Tag. Loading and closing the window start and finish the
 * template-management usage record in CustomerStatistics.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Printery.Model;
using Printery.Bll;
using Printery.UI.Code;
using Bll;
using Printery.UI.Code.Statistics;

namespace Printery.UI
{
    /// <summary>
    /// TempletQueryWindow.xaml 的交互逻辑
    /// </summary>
    public partial class TempletQueryWindow : BaseWindow
    {
        public TempletQueryWindow()
        {
            InitializeComponent();
            BindTemplet();
        }

        /// <summary>
        /// Replaces the whole ItemsSource with a fresh list; also called after a delete to refresh
        /// the grid.
        /// </summary>
        private void BindTemplet()
        {
            ProcessingBll bll = BllFactory.GetBll<ProcessingBll>();
            dgProcessing.ItemsSource = bll.GetTempletList();
        }

        private void ShowProcessingClick(object sender, RoutedEventArgs e)
        {
            // A Tag that is not a Processing gives null and the click does nothing.
            Processing processing = ((Control)sender).Tag as Processing;
            if (processing != null)
            {
                // The editor gets the clone rather than the grid's item, and the consign time is
                // reset, so the template starts a new order with no customer or consign time.
                Processing newProcessing = (Processing)processing.Clone();
                newProcessing.Customer = 0;//取消原来模版的客户
                newProcessing.ConsignTime = null;
                ProcessingWindow pw = new ProcessingWindow(newProcessing);
                pw.ShowDialog(this);
            }
        }

        private void DeleteProcessingClick(object sender, RoutedEventArgs e)
        {
            Processing processing = ((Control)sender).Tag as Processing;
            if (processing != null)
            {
                // Answering No leaves the template untouched.
                if (!ShowAsk("您真的要删除" + processing.Name + "吗？", "确认删除"))
                    return;
                try
                {
                    ProcessingBll bll = BllFactory.GetBll<ProcessingBll>();
                    bll.DeleteProcessing(processing.ProcessingID);
                }
                catch (Exception ex)
                {
                    // On failure the error is shown and the grid is not reloaded.
                    ShowException(ex, "删除失败");
                    return;
                }
                BindTemplet();
            }
        }

        private void WindowLoad(object sender, RoutedEventArgs e)
        {
            // Paired with the call in WindowClosing, which finishes this same usage record.
            CustomerStatistics.AddFunctionUsage(FunctionIDList.TEMPLATE_MANAGE);
        }

        private void WindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            CustomerStatistics.FinishCurrentFunctionUsage();
        }
    }
}
