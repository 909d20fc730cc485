/*
 * Builds one PostProcessItemControl per post-process type and sends bubbled text, check and
 * selection events to InputChanged. It then shows a processing through LoadProcessing, which a
 * picked customer order reuses. While loading, listening stays false, so values reaching the
 * controls cause no recalculation. InputChanged queues Calculate, and the calculating flag drops
 * text changes that the calculation itself causes. Edits change Processing's Parts and
 * PostProcesses in place, and saves go through ProcessingExtension.Save.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Threading;
using Bll;
using Printery.Bll;
using Printery.Configuration;
using Printery.Model;
using Printery.UI.Code;
using Printery.UI.Code.Calculate;
using Printery.UI.UIControls;
using Torravio.Common;

namespace Printery.UI
{
    /// <summary>
    /// 报价: a quote, job sheet or template with its customer, parts and post-processes. Every
    /// edit recalculates the fees; the saves go through ProcessingBll.
    /// </summary>
    public partial class ProcessingWindow : BaseWindow
    {
        /// <summary>
        /// Raised on every change of the processing, for the IProcessingChangeVisitor inputs.
        /// </summary>
        public event EventHandler<ProcessingChangeEventArgs> ProcessingChanged;

        public Processing Processing { get; private set; }

        /// <summary>
        /// Edits are listened to only once the loaded values are shown, so opening a saved
        /// processing keeps its fees.
        /// </summary>
        private bool listening = false;
        /// <summary>
        /// Fee text updated by a running calculation raises TextChanged; this flag makes
        /// InputChanged skip it instead of queueing another calculation.
        /// </summary>
        private bool calculating = false;

        public ProcessingWindow(Processing processing)
        {
            InitializeComponent();
            expFee.IsExpanded = Config.OpenFeePanel;

            foreach (PostProcessType type in BllFactory.GetBll<PostProcessTypeBll>().GetAllPostProcessType())
            {
                PostProcessItemControl item = new PostProcessItemControl(type);
                item.PostProcessDataChanged += (s, e) => PostProcessChanged(e.NewData);
                spPostProcess.Children.Add(item);
            }

            // Any edit inside the window, including the calculators' inputs, recalculates.
            AddHandler(TextBoxBase.TextChangedEvent, new TextChangedEventHandler((s, e) => InputChanged(e)));
            AddHandler(ToggleButton.CheckedEvent, new RoutedEventHandler((s, e) => InputChanged(e)));
            AddHandler(ToggleButton.UncheckedEvent, new RoutedEventHandler((s, e) => InputChanged(e)));
            // Handlers are added without handledEventsToo, so events a child marks handled never
            // reach InputChanged.
            AddHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler((s, e) => InputChanged(e)));

            LoadProcessing(processing);
        }

        /// <summary>
        /// Shows a processing; a saved one gets its parts and post-processes from the database.
        /// </summary>
        private void LoadProcessing(Processing processing)
        {
            listening = false;
            // Load does nothing for an ID of zero or less, so an unsaved processing keeps the
            // parts and post-processes it came with.
            processing.Load();
            Processing = processing;
            processing.PropertyChanged += (s, e) =>
            {
                if (ProcessingChanged != null)
                    ProcessingChanged(this, new ProcessingChangeEventArgs { New = processing, PropertyName = e.PropertyName });
            };
            topNode.DataContext = processing;

            // When no comrade comes back for the customer ID, the customer box gets an empty name.
            Comrade customer = BllFactory.GetBll<ComradeBll>().GetComrade(processing.Customer);
            ucCustomer.SelectedCustomer = customer;
            ucCustomer.CustomerName = customer == null ? "" : customer.Name;
            ucQuotation.Customer = processing.Customer;

            spParts.Children.Clear();
            foreach (Part part in processing.Parts) AddPartControl(part);
            // Each item is either loaded with the first saved entry of its type or reset, so ticks
            // from an earlier processing never carry over.
            foreach (PostProcessItemControl item in spPostProcess.Children)
            {
                PostProcess pp = processing.PostProcesses.FirstOrDefault(d => d.PostProcessType == item.Data.PostProcessType);
                if (pp != null) item.LoadPostProcess(pp);
                else item.Reset();
            }
            ShowState();
            // ContextIdle runs after pending binding and layout work, so the TextChanged events
            // caused by the loaded values arrive while listening is still false.
            Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(() => listening = true));
        }

        private void ShowState()
        {
            // A saved processing shows its type name and code; an unsaved one shows its type name
            // followed by （新）.
            Title = EnumUtils.GetName(Processing.Type) + (Processing.ProcessingID > 0 ? " " + Processing.ProcessingCode : "（新）");
            // False only for a saved job sheet or template; an unsaved processing or a saved quote
            // keeps it true.
            btnSave.CanSaveOrder = Processing.ProcessingID == 0 || Processing.Type == ProcessingType.Order;
            // True only for a saved template, e.g. ID 12 of type Templet; any unsaved processing
            // gives false.
            btnSave.CanSaveTemplet = Processing.ProcessingID > 0 && Processing.Type == ProcessingType.Templet;
            CollectionViewSource.GetDefaultView(Processing.Parts).Refresh();
            CollectionViewSource.GetDefaultView(Processing.PostProcesses).Refresh();
        }

        /// <summary>
        /// An edit in the fee panel only sums again; any other recalculates every fee.
        /// </summary>
        private void InputChanged(RoutedEventArgs e)
        {
            if (!listening || calculating) return;
            // Decided now from the event's source: typing in a box inside expFee only sums, and
            // any other edit recalculates all fees.
            bool isFee = expFee.IsAncestorOf((DependencyObject)e.OriginalSource);
            // Deferred to Background priority, after pending input and rendering; each edit queues
            // its own Calculate.
            Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => Calculate(isFee)));
        }

        private void Calculate(bool totalOnly)
        {
            if (calculating) return;
            try
            {
                calculating = true;
                if (totalOnly) Processing.CalculateTotal();
                else Processing.CalculateFee();
            }
            finally
            {
                // Cleared in finally, so a calculation that throws does not leave later edits
                // ignored.
                calculating = false;
            }
        }

        private void AddPartControl(Part part)
        {
            StackPanel panel = new StackPanel();
            PartControl partControl = new PartControl() { Part = part };
            // Deleting removes the part from the model and its whole panel, then recalculates at
            // once without the listening check.
            partControl.DeleteSelf += (s, e) =>
            {
                Processing.Parts.Remove(part);
                spParts.Children.Remove(panel);
                ShowState();
                Calculate(false);
            };
            panel.Children.Add(partControl);
            WrapPanel extra = new WrapPanel();
            extra.Children.Add(new TempletControl() { Templets = part.Templets });
            extra.Children.Add(new ManuscriptControl() { Manuscripts = part.Manuscripts });
            panel.Children.Add(extra);
            spParts.Children.Add(panel);
        }

        private void AddPartClick(object sender, RoutedEventArgs e)
        {
            // Named from the count: with two parts the new one is 部件3; nothing recalculates until
            // the part is edited.
            Part part = new Part() { Name = "部件" + (Processing.Parts.Count + 1), Multiple = 1 };
            Processing.Parts.Add(part);
            AddPartControl(part);
            ShowState();
        }

        /// <summary>
        /// Keeps at most one PostProcess per type: ticking creates or updates it with the item's
        /// data, and unticking removes it.
        /// </summary>
        private void PostProcessChanged(PostProcessItemControl.PostProcessData data)
        {
            PostProcess pp = Processing.PostProcesses.FirstOrDefault(d => d.PostProcessType == data.PostProcessType);
            if (data.IsChecked)
            {
                if (pp == null)
                {
                    pp = new PostProcess() { PostProcessType = data.PostProcessType };
                    Processing.PostProcesses.Add(pp);
                }
                pp.Data = data.Data;
            }
            else if (pp != null)
            {
                Processing.PostProcesses.Remove(pp);
            }
            // During LoadProcessing the model is still updated, but the loaded state and fees are
            // left as they are.
            if (!listening) return;
            ShowState();
            Calculate(false);
        }

        private void CustomerChanged(object sender, SelectCustomerControl.SelectUserChangedEventArgs e)
        {
            Processing.Customer = e.SelectedComrade == null ? 0 : e.SelectedComrade.ComradeID;
            ucQuotation.Customer = Processing.Customer;
            Calculate(false);
        }

        private void CustomerOrderSelected(object sender, CustomerOrderSelectedEventArgs e)
        {
            LoadProcessing(e.Order);
        }

        private void Save(ProcessingType type, bool asNew)
        {
            try
            {
                Processing.Operator = CurrentUserID;
                Processing.Save(type, asNew);
            }
            catch (Exception ex)
            {
                // Also covers the open-size BllException; returning here skips ShowState and the
                // success message.
                ShowException(ex, "保存" + EnumUtils.GetName(type) + "失败");
                return;
            }
            // Shows the saved ID and type; e.g. a quote saved as a job sheet changes the title and
            // turns CanSaveOrder false.
            ShowState();
            ucQuotation.Customer = Processing.Customer;
            ShowInfo("保存成功", "保存成功");
        }

        private void SaveClick(object sender, RoutedEventArgs e)
        {
            // Updates a saved job sheet, turns a saved quote into one through OrderToProcessing,
            // and adds anything else as a new job sheet.
            Save(ProcessingType.Processing, false);
        }

        private void SaveOrderClick(object sender, RoutedEventArgs e)
        {
            // Updates a saved quote; an unsaved processing, or a saved job sheet or template, is
            // added as a new quote.
            Save(ProcessingType.Order, false);
        }

        private void SaveAsOrderClick(object sender, RoutedEventArgs e)
        {
            // asNew always adds a new quote, even when the processing is already saved.
            Save(ProcessingType.Order, true);
        }

        private void SaveTempletClick(object sender, RoutedEventArgs e)
        {
            Save(ProcessingType.Templet, false);
        }

        private void SaveAsTempletClick(object sender, RoutedEventArgs e)
        {
            Save(ProcessingType.Templet, true);
        }
    }
}
