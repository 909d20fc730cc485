/*
 * A WPF window that lists trading partners (Comrade records) page by page, edits them, and sets up
 * fee calculations for one print machine and one customer. Filter changes call
 * pager.LoadCurrentPage. Paged queries ComradeBll with the keyword and type flags and rebinds the
 * grid. Picking a row sets CurrentComrade, whose property callback runs CurrentComradeChanged to
 * reshape the editor. Saving, deleting, cancelling and each grid reload put back a fresh unsaved
 * customer. Changes to Machine, and to a saved customer, run LoadCalculateConfig, which fills the
 * print-fee control and the two Templet rows and rebuilds the print-arts and post-process controls
 * from stored or default configs.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Printery.Model;
using Printery.Bll;
using Printery.UI.UIControls;
using Printery.UI.Code;
using Printery.Common.Validation;
using Torravio.Common;
using Printery.UI.Code.Calculate;
using Printery.UI.Code.Statistics;
using Printery.Model.System;
using Bll;

namespace Printery.UI
{
    /// <summary>
    /// 客户信息管理窗口
    /// </summary>
    public partial class ComradeWindow : BaseWindow
    {
        /// <summary>
        /// Registered in the static constructor. Its callback runs MachineChanged whenever the
        /// value changes.
        /// </summary>
        public static DependencyProperty MachineProperty = null;
        /// <summary>
        /// Its callback detaches comradeChanged from the outgoing Comrade before
        /// CurrentComradeChanged attaches a new handler to the incoming one, so an old object never
        /// keeps driving this window.
        /// </summary>
        public static DependencyProperty CurrentComradeProperty = null;

        /// <summary>
        /// Window_Loaded reads this to preset the filter checkboxes. Any value other than the three
        /// single types checks all three.
        /// </summary>
        private Model.ComradeType comradeType;
        /// <summary>
        /// Holds exactly two rows, Film and PrintPlate, built in the constructor.
        /// LoadCalculateConfig refills them and SaveTempletClick writes them back.
        /// </summary>
        private List<TempletData> templet = null;
        /// <summary>
        /// Handler attached to the current Comrade's PropertyChanged. It is kept in a field so the
        /// CurrentComrade callback can remove it from the old value.
        /// </summary>
        private System.ComponentModel.PropertyChangedEventHandler comradeChanged = null;

        public ComradeType ComradeType
        {
            get { return comradeType; }
            set { comradeType = value; }
        }

        public int Machine
        {
            get { return (int)GetValue(MachineProperty); }
            set { SetValue(MachineProperty, value); }
        }

        public List<TempletData> Templet
        {
            get { return templet; }
            set { templet = value; }
        }

        static ComradeWindow()
        {
            // WPF calls the callback only when the effective value changes, so setting the same
            // machine again does not reload the fee configuration.
            MachineProperty =  DependencyProperty.Register("Machine", typeof(int), typeof(ComradeWindow), new FrameworkPropertyMetadata(
                new PropertyChangedCallback(delegate(DependencyObject d, DependencyPropertyChangedEventArgs e)
                {
                    ComradeWindow f = (ComradeWindow)d;
                    f.MachineChanged();
                })));
            CurrentComradeProperty = DependencyProperty.Register("CurrentComrade", typeof(Comrade), typeof(ComradeWindow),
                new FrameworkPropertyMetadata(new PropertyChangedCallback(delegate(DependencyObject d, DependencyPropertyChangedEventArgs e)
                {
                    ComradeWindow f = (ComradeWindow)d;
                    // OldValue is null on the first assignment in the constructor, so there is
                    // nothing to detach then.
                    if (e.OldValue != null)
                        ((Comrade)e.OldValue).PropertyChanged -= f.comradeChanged;
                    f.CurrentComradeChanged();
                })));
        }

        public ComradeWindow()
        {
            // Must run first, because assigning CurrentComrade on the next line triggers
            // CurrentComradeChanged, which touches named elements such as ucType, btnSave and the
            // grid rows.
            InitializeComponent();
            // A new Comrade has ComradeID 0, so CurrentComradeChanged hides the fee tab and skips
            // LoadCalculateConfig. That is why Templet can still be null at this point.
            CurrentComrade = new Comrade() { Type = ComradeType.Customer };
            Templet = new List<TempletData>();
            Templet.Add(new TempletData() { TempletType = TempletType.Film, Name = EnumUtils.GetName(TempletType.Film) });
            Templet.Add(new TempletData() { TempletType = TempletType.PrintPlate, Name = EnumUtils.GetName(TempletType.PrintPlate) });
            // XAML bindings resolve against the window itself, e.g. CurrentComrade, Templet and
            // Machine.
            this.DataContext = this;
            global::Bll.PrintMachineBll bll = BllFactory.GetBll<global::Bll.PrintMachineBll>();
            List<PrintMachine> list = bll.GetAllPrintMachine();
            cbbMachine.ItemsSource = list;
            // Collapsed until a machine is selected. With no machines, Machine stays 0 and the fee
            // sub-tabs stay collapsed.
            tabConfig.Visibility = Visibility.Collapsed;
            // Placed after Templet and DataContext are set, so any reload this selection sets off
            // finds them ready.
            if (list.Count > 0)
                cbbMachine.SelectedIndex = 0;
        }

        /// <summary>
        /// Starts the usage record that WindowClosing finishes, applies the fee permission, presets
        /// the filters, then loads the first page.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            CustomerStatistics.AddFunctionUsage(FunctionIDList.COMRADE_MANAGE);
            // IsEnabled = false keeps the tab unusable even when CurrentComradeChanged later makes
            // it visible for a customer.
            if (!AppContext.HasPermission(Permissions.FeeConfig))
            {
                // Hidden keeps the tab's layout space, while Collapsed does not.
                tbiFeeConfig.IsEnabled = false;
                tbiFeeConfig.Visibility = Visibility.Hidden;
            }
            // Every branch assigns all three checkboxes, so Paged can safely read IsChecked.Value
            // without hitting a null.
            switch (ComradeType)
            {
                case ComradeType.Customer:
                    chkCustomer.IsChecked = true;
                    chkFactory.IsChecked = false;
                    chkSupplier.IsChecked = false;
                    break;
                case ComradeType.Factory:
                    chkCustomer.IsChecked = false;
                    chkFactory.IsChecked = true;
                    chkSupplier.IsChecked = false;
                    break;
                case ComradeType.Supplier:
                    chkCustomer.IsChecked = false;
                    chkFactory.IsChecked = false;
                    chkSupplier.IsChecked = true;
                    break;
                default:
                    chkCustomer.IsChecked = true;
                    chkFactory.IsChecked = true;
                    chkSupplier.IsChecked = true;
                    break;
            }
            // Runs only after the checkboxes are set, because Paged builds its type filter from
            // them.
            pager.LoadCurrentPage();
        }

        #region 属性

        public Comrade CurrentComrade
        {
            get { return (Comrade)GetValue(CurrentComradeProperty); }
            set { SetValue(CurrentComradeProperty, value); }
        }

        #endregion

        /// <summary>
        /// ComradeID 0 marks an unsaved record. Only such records may change type, and the button
        /// reads as save instead of modify.
        /// </summary>
        private void CurrentComradeChanged()
        {
            if (CurrentComrade.ComradeID == 0)
            {
                ucType.IsEnabled = true;
                btnSave.Content = " 保 存 ";
            }
            else
            {
                ucType.IsEnabled = false;
                btnSave.Content = " 修 改 ";
            }
            // Tracks edits on the bound object, e.g. picking another type in ucType, so
            // customer-only rows show or hide without reassigning. Any property change runs it.
            // rowFeeRatio is only set further down, on assignment. The handler is removed from the
            // object again when another partner becomes current.
            comradeChanged = (s, e) =>
            {
                if (CurrentComrade.Type == ComradeType.Customer)
                {
                    rowExpenditure.Height = new GridLength(27);
                    rowRatio.Height = new GridLength(27);
                    rowDefaultConsignMode.Height = new GridLength(27);
                }
                else
                {
                    rowExpenditure.Height = new GridLength(0);
                    rowRatio.Height = new GridLength(0);
                    rowDefaultConsignMode.Height = new GridLength(0);
                }
            };
            CurrentComrade.PropertyChanged += comradeChanged;
            // Fee settings are stored per saved customer, so new records (ID 0) and factories or
            // suppliers get the base-info tab and no fee tab.
            if (CurrentComrade.ComradeID == 0 || CurrentComrade.Type != ComradeType.Customer)
            {
                tbiBaseInfo.IsSelected = true;
                tbiFeeConfig.Visibility = Visibility.Collapsed;
            }
            else
            {
                tbiFeeConfig.Visibility = Visibility.Visible;
                this.LoadCalculateConfig();
            }
            // The handler above only reacts to later edits, so the row heights for the newly
            // assigned object are set here once. This block also covers rowFeeRatio, which the
            // handler leaves alone.
            if (CurrentComrade.Type == ComradeType.Customer)
            {
                rowExpenditure.Height = new GridLength(27);
                rowRatio.Height = new GridLength(27);
                rowDefaultConsignMode.Height = new GridLength(27);
                rowFeeRatio.Height = new GridLength(27);
            }
            else
            {
                rowExpenditure.Height = new GridLength(0);
                rowRatio.Height = new GridLength(0);
                rowDefaultConsignMode.Height = new GridLength(0);
                rowFeeRatio.Height = new GridLength(0);
            }
            // Pushes the new object's type into the radio control right away, since the binding
            // may not refresh by itself when the source object is swapped.
            ucType.GetBindingExpression(ComradeTypeRadioControl.ComradeTypeProperty).UpdateTarget();
        }

        /// <summary>
        /// Filter flags combine with OR. For example, with Customer and Supplier checked, type is
        /// Customer|Supplier. With nothing checked, type stays 0 and is passed on as is.
        /// </summary>
        private void Paged(object sender, PageEventArgs e)
        {
            string keyword = txtKeyword.Text;
            // 往来单位类型
            ComradeType type = 0;
            if (chkCustomer.IsChecked.Value)
                type |= ComradeType.Customer;
            if (chkFactory.IsChecked.Value)
                type |= ComradeType.Factory;
            if (chkSupplier.IsChecked.Value)
                type |= ComradeType.Supplier;

            ComradeBll bll = BllFactory.GetBll<ComradeBll>();
            PageList<Comrade> list = bll.GetComradeList(e.PageIndex, e.PageSize, keyword, type);
            // The pager needs the total count to work out its page numbers.
            pager.RecordCount = list.RecordCount;
            // Replacing the grid's DataContext fires dgComrade_DataContextChanged, so every reload
            // also clears the editor back to a new customer.
            dgComrade.DataContext = list;
        }

        private void txtKeyword_TextChanged(object sender, TextChangedEventArgs e)
        {
            pager.LoadCurrentPage();
        }

        private void chkCustomer_Click(object sender, RoutedEventArgs e)
        {
            pager.LoadCurrentPage();
        }

        private void chkFactory_Click(object sender, RoutedEventArgs e)
        {
            pager.LoadCurrentPage();
        }

        private void chkSupplier_Click(object sender, RoutedEventArgs e)
        {
            pager.LoadCurrentPage();
        }

        // 选择的往来单位信息改变
        private void dgComrade_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // With no selection (e.g. right after a reload), the cast gives null and the editor
            // keeps its current object.
            Comrade comrade = dgComrade.SelectedItem as Comrade;
            if (comrade != null)
                CurrentComrade = comrade;
        }

        #region 单位信息变更
        /// <summary>
        /// 删除往来单位信息
        /// </summary>
        private void btnDeleteClick(object sender, RoutedEventArgs e)
        {
            if (!CheckPermission(Permissions.ComradeManager))
                return;
            // Each row's delete button carries its Comrade in Tag, so the deleted record is the
            // clicked row and not the selection.
            Comrade comrade = (Comrade)((Button)e.Source).Tag;
            if (!ShowAsk("您真的要删除" + comrade.Name + "吗？", "真要的删除吗"))
            {
                return;
            }
            try
            {
                ComradeBll bll = BllFactory.GetBll<ComradeBll>();
                bll.DeleteComrade(comrade.ComradeID);
            }
            catch (Exception ex)
            {
                ShowException(ex, "删除往来单位失败", "删除失败");
                // On failure the list and editor are left as they were.
                return;
            }
            pager.LoadCurrentPage();
            // Clears the editor in case the deleted record was the one being edited.
            CurrentComrade = new Comrade() { Type = ComradeType.Customer };
        }

        /// <summary>
        /// 保存往来单位变更到数据库
        /// </summary>
        private void btnSaveBase_Click(object sender, RoutedEventArgs e)
        {
            if (!CheckPermission(Permissions.ComradeManager))
                return;
            // Checks the validation rules on the editor grid and refuses to save while any bound
            // field is in error.
            if (GetHasError(grdCurrentComrade))
            {
                ShowInfo("请填写完整信息后再保存", "录入不完整");
                return;
            }

            Comrade comrade = CurrentComrade;
            try
            {
                ComradeBll bll = BllFactory.GetBll<ComradeBll>();
                // ID 0 means insert, anything else means update. Only inserts check for duplicate
                // names, and the user may still go ahead and keep both.
                if (comrade.ComradeID == 0)
                {
                    List<Comrade> list = bll.GetComradeByName(comrade.Name, null);
                    if (list.Count > 0)
                    {
                        if (!ShowAsk(comrade.Name + "已存在，您如果保存将有一个以上相同名称的往来单位。\n\n是否继续保存？", 
                            "同名往来单位已存在"))
                        {
                            // Returns focus to the name field so the user can rename the record
                            // and try again.
                            txtName.Focus();
                            return;
                        }
                    }
                    bll.AddComrade(comrade);
                }
                else
                {
                    bll.UpdateComrade(comrade);
                }
            }
            catch (Exception ex)
            {
                ShowException(ex, "保存往来单位信息失败");
                return;
            }
            // Reset first, then reload. The reload swaps the grid's data and resets the editor
            // again through DataContextChanged.
            CurrentComrade = new Comrade() { Type = ComradeType.Customer };
            pager.LoadCurrentPage();
        }

        private void btnCancellBase_Click(object sender, RoutedEventArgs e)
        {
            // Discards unsaved edits by swapping in a new object. The old one is detached in the
            // property callback.
            CurrentComrade = new Comrade() { Type = ComradeType.Customer };
        }
        
        // 往来单位信息列表的数据源发生变化时清除更改
        private void dgComrade_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            CurrentComrade = new Comrade() { Type = ComradeType.Customer };
        }
        #endregion

        #region 计算配置

        /// <summary>
        /// Machine 0 means no machine is selected, so the fee sub-tabs are hidden and nothing is
        /// loaded.
        /// </summary>
        private void MachineChanged()
        {
            if (Machine == 0)
            {
                tabConfig.Visibility = Visibility.Collapsed;
            }
            else
            {
                tabConfig.Visibility = Visibility.Visible;
                this.LoadCalculateConfig();
            }
        }

        /// <summary>
        /// Each section uses the stored config for this machine and CurrentComrade.ComradeID when
        /// one exists, or else a new unsaved config keyed the same way. When the editor holds a new
        /// record, the comrade key is 0.
        /// </summary>
        public void LoadCalculateConfig()
        {
            // Without FeeConfig nothing is loaded, even though machine and customer changes
            // call this method.
            if (!AppContext.HasPermission(Permissions.FeeConfig))
                return;
            int machine = Machine;
            int comrade = CurrentComrade.ComradeID;
            // 印工费用计算
            PrintFeeCalculateBll pCalculateBll = BllFactory.GetBll<PrintFeeCalculateBll>();
            Model.PrintFeeCalculate p = pCalculateBll.GetPrintFeeCalculateByMachine(machine, comrade);
            // A new config has ID 0, so SavePrintFee will add it instead of updating it.
            if (p == null)
                p = new Model.PrintFeeCalculate() { PrintMachine = machine, Customer = comrade };
            calPrintFee.Calculate = p;
            calPrintFee.LoadCalculate();

            // 版房费用计算，定死两种版房类型
            TempletCalculateBll tCalculateBll = BllFactory.GetBll<TempletCalculateBll>();
            // Rows with no stored config are zeroed, and TempletCalculate 0 tells SaveTempletClick
            // to add instead of update.
            foreach (TempletData data in Templet)
            {
                Model.TempletCalculate t = tCalculateBll.GetTempletCalculateByTempletTypeMachine(data.TempletType, machine, comrade);
                if (t != null)
                {
                    data.TempletCalculate = t.TempletCalculateID;
                    data.Price = t.Price;
                    data.CustomerPrice = t.CustomerPrice;
                }
                else
                {
                    data.TempletCalculate = 0;
                    data.Price = 0;
                    data.CustomerPrice = 0;
                }
                // Stamped on every row so SaveTempletClick can build records without reading the
                // window's current machine or customer, which may have changed since.
                data.CustomerID = comrade;
                data.MachineID = machine;
            }

            // Rebuilt from scratch on every load. The handlers below capture pa, machine and
            // comrade from this load, so they stay tied to the pair that was shown.
            this.spPrintArts.Children.Clear();
            PrintArtsBll paBll = BllFactory.GetBll<PrintArtsBll>();
            PrintArtsCalculateBll aCalculateBll = BllFactory.GetBll<PrintArtsCalculateBll>();
            List<PrintArts> listPrintArts = paBll.GetAllPrintArts();
            foreach (PrintArts pa in listPrintArts)
            {
                PrintArtsCalculate cal = aCalculateBll.GetPrintArtsCalculateByPrintArtsMachine(pa.PrintArtsID, machine, comrade);
                if (cal == null)
                    cal = new PrintArtsCalculate() { PrintArts = pa.PrintArtsID, PrintMachine = machine, Customer = comrade };

                PrintArtsCalculatorConfigControl config = new PrintArtsCalculatorConfigControl(pa);
                config.Config = cal;
                // After a delete, the control gets a fresh unsaved config for the same print art,
                // so its next save adds a new record.
                config.Delete += (s, e) =>
                {
                    try
                    {
                        aCalculateBll.DeletePrintArtsCalculate(e.Config.PrintArtsCalculateID);
                        PrintArtsCalculatorConfigControl c = (PrintArtsCalculatorConfigControl)s;
                        c.Config = new PrintArtsCalculate() { PrintArts = pa.PrintArtsID, PrintMachine = machine, Customer = comrade };
                    }
                    catch (Exception ex)
                    {
                        ShowException(ex, "删除印刷工艺费用计算设置失败");
                    }
                };
                config.Save += (s, e) =>
                {
                    // Checks validation on the sending control only, not the whole window.
                    if (ValidateRuleHelper.GetHasError((DependencyObject)s))
                    {
                        ShowError("输入信息不完整，请输入完整再保存", "输入有误");
                        return;
                    }
                    try
                    {
                        // ID above 0 means update. Otherwise the config is added and then
                        // reassigned to the control, so it rebinds to the added record.
                        if (e.Config.PrintArtsCalculateID > 0)
                        {
                            aCalculateBll.UpdatePrintArtsCalculate(e.Config);
                        }
                        else
                        {
                            aCalculateBll.AddPrintArtsCalculate(e.Config);
                            PrintArtsCalculatorConfigControl c = (PrintArtsCalculatorConfigControl)s;
                            c.Config = e.Config;
                        }
                        ShowInfo("保存成功", "保存成功");
                    }
                    catch (Exception ex)
                    {
                        ShowException(ex, "保存印刷工艺费用计算设置失败");
                    }
                };
                this.spPrintArts.Children.Add(config);
            }

            this.spPostProcess.Children.Clear();
            PostProcessTypeBll ppBll = BllFactory.GetBll<PostProcessTypeBll>();
            PostProcessCalculateBll pCalBll = BllFactory.GetBll<PostProcessCalculateBll>();
            List<PostProcessType> listPP = ppBll.GetAllPostProcessType();
            foreach (PostProcessType pp in listPP)
            {
                // Post-process settings are looked up with machine 0, so they depend only on the
                // customer and do not change with the selected machine.
                PostProcessCalculate cal = pCalBll.GetPostProcessCalculateByTypeMachine(pp.PostProcessTypeID, 0, comrade);
                if (cal == null)
                    cal = new PostProcessCalculate() { PostProcessType = pp.PostProcessTypeID, PrintMachine = 0, Customer = comrade };

                PostProcessCalculatorConfigControl config = new PostProcessCalculatorConfigControl(pp);
                config.Config = cal;
                config.Delete += (s, e) =>
                {
                    try
                    {
                        pCalBll.DeletePostProcessCalculate(e.Config.PostProcessCalculateID);
                        PostProcessCalculatorConfigControl c = (PostProcessCalculatorConfigControl)s;
                        // Resets the control to an unsaved config for the same post-process type
                        // and customer, so its next save adds a new record.
                        c.Config = new PostProcessCalculate() { PostProcessType = pp.PostProcessTypeID, Customer = comrade };
                    }
                    catch (Exception ex)
                    {
                        ShowException(ex, "删除后加工费用计算设置失败");
                    }
                };
                config.Save += (s, e) =>
                {
                    if (ValidateRuleHelper.GetHasError((DependencyObject)s))
                    {
                        ShowError("输入信息不完整，请输入完整再保存", "输入有误");
                        return;
                    }
                    try
                    {
                        // Same update-or-add rule as the print-arts handler above.
                        if (e.Config.PostProcessCalculateID > 0)
                        {
                            pCalBll.UpdatePostProcessCalculate(e.Config);
                        }
                        else
                        {
                            pCalBll.AddPostProcessCalculate(e.Config);
                            PostProcessCalculatorConfigControl c = (PostProcessCalculatorConfigControl)s;
                            c.Config = e.Config;
                        }
                        ShowInfo("保存成功", "保存成功");
                    }
                    catch (Exception ex)
                    {
                        ShowException(ex, "保存后加工费用计算设置失败");
                    }
                };
                this.spPostProcess.Children.Add(config);
            }
        }

        /// <summary>
        /// Saves each Templet row on its own. A failing row shows its error and the loop carries on
        /// with the next row. Rows with TempletCalculate above 0 are updated, and the rest are
        /// added and given the new ID.
        /// </summary>
        private void SaveTempletClick(object sender, RoutedEventArgs e)
        {
            TempletCalculateBll bll = BllFactory.GetBll<TempletCalculateBll>();
            foreach (TempletData d in Templet)
            {
                try
                {
                    Printery.Model.TempletCalculate c = new Printery.Model.TempletCalculate();
                    c.TempletType = d.TempletType;
                    c.Price = d.Price;
                    c.CustomerPrice = d.CustomerPrice;
                    c.PrintMachine = d.MachineID;
                    c.Customer = d.CustomerID;
                    if (d.TempletCalculate > 0)
                    {
                        c.TempletCalculateID = d.TempletCalculate;
                        bll.UpdateTempletCalculate(c);
                    }
                    else
                    {
                        bll.AddTempletCalculate(c);
                        // Storing the ID means a second click updates this record instead of
                        // adding another one.
                        d.TempletCalculate = c.TempletCalculateID;
                    }
                }
                catch (Exception ex)
                {
                    ShowException(ex, "保存版房费用设置失败");
                }
            }
            ShowInfo("保存成功", "保存成功");
        }

        private void SavePrintFee(object sender, PrintFeeConfigControl.PrintFeeConfigEventArgs e)
        {
            // A null config does nothing and shows no message.
            if (e.Config != null)
            {
                try
                {
                    Printery.Model.PrintFeeCalculate c = e.Config;
                    PrintFeeCalculateBll bll = BllFactory.GetBll<PrintFeeCalculateBll>();
                    if (c.PrintFeeCalculateID > 0)
                    {
                        bll.UpdatePrintFeeCalculate(c);
                    }
                    else
                    {
                        bll.AddPrintFeeCalculate(c);
                    }
                    // Reassigning and reloading refreshes the control with the saved object.
                    calPrintFee.Calculate = c;
                    calPrintFee.LoadCalculate();
                }
                catch (Exception ex)
                {
                    ShowException(ex, "保存印工费用设置失败");
                    return;
                }
                ShowInfo("保存成功", "保存成功");
            }
        }

        private void DeletePrintFee(object sender, PrintFeeConfigControl.PrintFeeConfigEventArgs e)
        {
            // Only stored configs (ID above 0) can be deleted. A new, unsaved config is ignored
            // without asking.
            if (e.Config != null && e.Config.PrintFeeCalculateID > 0)
            {
                if (!ShowAsk("您真的要删除吗？", "确认删除"))
                    return;
                try
                {
                    PrintFeeCalculateBll bll = BllFactory.GetBll<PrintFeeCalculateBll>();
                    bll.DeletePrintFeeCalculate(e.Config.PrintFeeCalculateID);
                    // Replaces the deleted config with an unsaved one for the current machine and
                    // customer, so the control stays usable for a new entry.
                    calPrintFee.Calculate = new Printery.Model.PrintFeeCalculate() { PrintMachine = Machine, Customer = CurrentComrade.ComradeID };
                    calPrintFee.LoadCalculate();
                }
                catch (Exception ex)
                {
                    ShowException(ex, "删除印工费用设置失败");
                }
            }
        }
        #endregion

        private void WindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Ends the usage record started in Window_Loaded.
            CustomerStatistics.FinishCurrentFunctionUsage();
        }

        /// <summary>
        /// One row of the templet fee settings. Only Price and CustomerPrice raise change
        /// notifications, so bound price fields update when LoadCalculateConfig overwrites them.
        /// The ID and key properties do not notify.
        /// </summary>
        public class TempletData : System.ComponentModel.INotifyPropertyChanged
        {
            private decimal price = 0;
            private decimal customerPrice = 0;

            public int TempletCalculate { get; set; }
            public TempletType TempletType { get; set; }
            public string Name { get; set; }
            public decimal Price
            {
                get { return price; }
                set
                {
                    // Raises PropertyChanged only on a real change, so setting the same value
                    // again does not notify bound controls.
                    if (price != value)
                    {
                        price = value;
                        this.OnPropertyChanged("Price");
                    }
                }
            }
            public decimal CustomerPrice
            {
                get { return customerPrice; }
                set
                {
                    if (customerPrice != value)
                    {
                        customerPrice = value;
                        this.OnPropertyChanged("CustomerPrice");
                    }
                }
            }
            public int MachineID { get; set; }
            public int CustomerID { get; set; }

            public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
            private void OnPropertyChanged(string propertyName)
            {
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
                }
            }
        }
    }
}
