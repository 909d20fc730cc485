/*
 * Edits the default fee rules, the records read and written with machine 0 and customer 0, for
 * printing, for the two templet types, for each print art and for each post-process type. The
 * constructor reads the current settings through the Bll factory, fills the print fee control,
 * builds the Templet list that topNode binds to, and adds one config control per print art and per
 * post-process type with Save and Delete handlers wired to the matching Bll. SavePrintFee,
 * DeletePrintFee and SaveTempletClick write the print fee and templet settings back. WindowLoaded
 * checks the FeeConfig permission and starts a usage record that WindowClosing finishes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using System.Windows;
using System.Windows.Controls;
using Printery.UI.Code.Calculate;
using Printery.Model;
using Printery.Model.System;
using Printery.Bll;
using Printery.Common.Validation;
using Torravio.Common;
using Printery.UI.UIControls;
using Bll;
using Printery.UI.Code.Statistics;

namespace Printery.UI
{
    public partial class DefaultExpressionWindow : BaseWindow
    {
        /// <summary>
        /// Backing field for Templet; after the constructor it holds one entry for Film and one for
        /// PrintPlate.
        /// </summary>
        List<TempletData> templet;

        public DefaultExpressionWindow()
        {
            InitializeComponent();
            // The two zero arguments select the default record, matching the PrintMachine = 0 and
            // Customer = 0 used for the fallback config below.
            PrintFeeCalculateBll pfcBll = BllFactory.GetBll<PrintFeeCalculateBll>();
            PrintFeeCalculate config = pfcBll.GetPrintFeeCalculateByMachine(0, 0);

            // With no stored default, a blank config is shown; SavePrintFee adds it rather than
            // updating it while its PrintFeeCalculateID is not above 0.
            if (config == null)
            {
                config = new PrintFeeCalculate() { PrintMachine = 0, Customer = 0 };
            }
            // Calculate must be set before LoadCalculate, which fills the control from it;
            // SavePrintFee and DeletePrintFee repeat the same pair.
            calPrintFee.Calculate = config;
            calPrintFee.LoadCalculate();

            // Each entry's Name is the enum's display name from EnumUtils, so the grid shows
            // readable labels.
            Templet = new List<TempletData>();
            Templet.Add(new TempletData { TempletType = TempletType.Film, Name = EnumUtils.GetName(TempletType.Film) });
            Templet.Add(new TempletData { TempletType = TempletType.PrintPlate, Name = EnumUtils.GetName(TempletType.PrintPlate) });

            TempletCalculateBll tcBll = BllFactory.GetBll<TempletCalculateBll>();
            foreach (TempletData tData in Templet)
            {
                TempletCalculate tc = tcBll.GetTempletCalculateByTempletTypeMachine(tData.TempletType, 0, 0);
                // Without a stored record the entry keeps TempletCalculate 0 and both prices 0, so
                // SaveTempletClick adds a new record for it on the first save.
                if (tc != null)
                {
                    tData.TempletCalculate = tc.TempletCalculateID;
                    tData.Price = tc.Price;
                    tData.CustomerPrice = tc.CustomerPrice;
                }
            }

            PrintArtsBll paBll = BllFactory.GetBll<PrintArtsBll>();
            PrintArtsCalculateBll aCalculateBll = BllFactory.GetBll<PrintArtsCalculateBll>();
            List<PrintArts> allPrintArts = paBll.GetAllPrintArts();
            foreach (PrintArts pa in allPrintArts)
            {
                PrintArtsCalculate pCalculate = aCalculateBll.GetPrintArtsCalculateByPrintArtsMachine(pa.PrintArtsID, 0, 0);
                // An art with no stored rule gets a new unsaved config linked to its PrintArtsID,
                // so the control still shows and can save one.
                if (pCalculate == null) pCalculate = new PrintArtsCalculate() { PrintArts = pa.PrintArtsID };
                PrintArtsCalculatorConfigControl configControl = new PrintArtsCalculatorConfigControl(pa);
                configControl.Config = pCalculate;
                // Deletes the stored rule by ID, then gives the control a fresh blank config so
                // its fields clear and a later save adds a new record; on failure the control
                // keeps its config. No confirmation is asked here, unlike DeletePrintFee.
                configControl.Delete += delegate(object s, PrintArtsCalculatorConfigControl.PrintArtsConfigEventArgs e) 
                {
                    try
                    {
                        aCalculateBll.DeletePrintArtsCalculate(e.Config.PrintArtsCalculateID);
                        PrintArtsCalculatorConfigControl control = (PrintArtsCalculatorConfigControl)s;
                        control.Config = new PrintArtsCalculate() { PrintArts = pa.PrintArtsID };
                    }
                    catch (Exception ex)
                    {
                        ShowException(ex, "删除印刷工艺费用计算设置失败");
                    }
                };
                configControl.Save += delegate(object s, PrintArtsCalculatorConfigControl.PrintArtsConfigEventArgs e) 
                {
                    // Any validation error inside the sending control stops the save before the
                    // Bll is called.
                    if (ValidateRuleHelper.GetHasError((DependencyObject)s))
                    {
                        ShowError("输入信息不完整，请输入完整再保存", "输入有误");
                        return;
                    }

                    try
                    {
                        // An ID above 0 marks a stored rule and is updated; otherwise the config
                        // is added and handed back to the control, so the next save sees whatever
                        // ID the add gave it and updates instead of adding again.
                        if (e.Config.PrintArtsCalculateID > 0)
                        {
                            aCalculateBll.UpdatePrintArtsCalculate(e.Config);
                        }
                        else
                        {
                            aCalculateBll.AddPrintArtsCalculate(e.Config);
                            PrintArtsCalculatorConfigControl control = (PrintArtsCalculatorConfigControl)s;
                            control.Config = e.Config;
                        }
                        ShowInfo("保存成功", "保存成功");
                    }
                    catch (Exception ex)
                    {
                        ShowException(ex, "保存印刷工艺费用计算设置失败");
                    }
                };

                // Controls appear in the order GetAllPrintArts returns the arts.
                spPrintArts.Children.Add(configControl);
            }

            // Post-process types follow the same pattern as print arts: load or create a default
            // rule, wire Delete and Save, and add the control to spPostProcess.
            PostProcessTypeBll ptBll = BllFactory.GetBll<PostProcessTypeBll>();
            PostProcessCalculateBll pCalculateBll = BllFactory.GetBll<PostProcessCalculateBll>();
            List<PostProcessType> allType = ptBll.GetAllPostProcessType();
            foreach (PostProcessType pt in allType)
            {
                PostProcessCalculate pCalculate = pCalculateBll.GetPostProcessCalculateByTypeMachine(pt.PostProcessTypeID, 0, 0);
                if (pCalculate == null) pCalculate = new PostProcessCalculate() { PostProcessType = pt.PostProcessTypeID };
                PostProcessCalculatorConfigControl configControl = new PostProcessCalculatorConfigControl(pt);
                configControl.Config = pCalculate;
                configControl.Delete += delegate(object s, PostProcessCalculatorConfigControl.PostProcessConfigEventArgs e)
                {
                    try
                    {
                        pCalculateBll.DeletePostProcessCalculate(e.Config.PostProcessCalculateID);
                        PostProcessCalculatorConfigControl control = (PostProcessCalculatorConfigControl)s;
                        // The blank config keeps the PostProcessTypeID, so a following save stays
                        // tied to this type.
                        control.Config = new PostProcessCalculate() { PostProcessType = pt.PostProcessTypeID };
                    }
                    catch (Exception ex)
                    {
                        ShowException(ex, "删除后加工费用计算设置失败");
                    }
                };
                configControl.Save += delegate(object s, PostProcessCalculatorConfigControl.PostProcessConfigEventArgs e)
                {
                    if (ValidateRuleHelper.GetHasError((DependencyObject)s))
                    {
                        ShowError("输入信息不完整，请输入完整再保存", "输入有误");
                        return;
                    }

                    try
                    {
                        // Same rule as for print arts: ID above 0 updates, otherwise add and
                        // reassign Config to the saved object.
                        if (e.Config.PostProcessCalculateID > 0)
                        {
                            pCalculateBll.UpdatePostProcessCalculate(e.Config);
                        }
                        else
                        {
                            pCalculateBll.AddPostProcessCalculate(e.Config);
                            PostProcessCalculatorConfigControl control = (PostProcessCalculatorConfigControl)s;
                            control.Config = e.Config;
                        }
                        ShowInfo("保存成功", "保存成功");
                    }
                    catch (Exception ex)
                    {
                        ShowException(ex, "保存后加工费用计算设置失败");
                    }
                };

                spPostProcess.Children.Add(configControl);
            }

            // Set last, after Templet is filled, so the XAML bindings under topNode read the
            // finished list.
            topNode.DataContext = this;
        }

        public List<TempletData> Templet
        {
            get { return templet; }
            set { templet = value; }
        }

        /// <summary>
        /// Builds a new TempletCalculate from each Templet entry and saves it. The first failure
        /// shows the error and returns, so entries before it stay saved, later ones are skipped and
        /// no success message is shown.
        /// </summary>
        void SaveTempletClick(object sender, RoutedEventArgs e)
        {
            TempletCalculateBll tcBll = BllFactory.GetBll<TempletCalculateBll>();

            foreach (TempletData tData in Templet)
            {
                try
                {
                    TempletCalculate tc = new TempletCalculate();
                    tc.TempletType = tData.TempletType;
                    tc.Price = tData.Price;
                    tc.CustomerPrice = tData.CustomerPrice;
                    if (tData.TempletCalculate > 0)
                    {
                        tc.TempletCalculateID = tData.TempletCalculate;
                        tcBll.UpdateTempletCalculate(tc);
                    }
                    else
                    {
                        tcBll.AddTempletCalculate(tc);
                        // Copies the ID back from tc after the add, so a second click updates this
                        // record instead of adding another.
                        tData.TempletCalculate = tc.TempletCalculateID;
                    }
                }
                catch (Exception ex)
                {
                    ShowException(ex, "保存版房费用设置失败");
                    return;
                }
            }

            ShowInfo("保存成功", "保存成功");
        }

        /// <summary>
        /// One bindable row per templet type. Only Price and CustomerPrice raise PropertyChanged,
        /// and only when the value changes; e.g. setting Price from 0 to 12.5 raises "Price" once,
        /// and setting 12.5 again raises nothing. TempletCalculate and Name change without notice.
        /// </summary>
        public class TempletData : INotifyPropertyChanged
        {
            public int TempletCalculate { get; set; }
            public TempletType TempletType { get; set; }
            public string Name { get; set; }
            decimal price = 0;
            public decimal Price
            {
                get { return price; }
                set 
                {
                    if (price != value)
                    {
                        price = value;
                        OnPropertyChanged("Price");
                    }
                }
            }

            decimal customerPrice = 0;
            public decimal CustomerPrice
            {
                get { return customerPrice; }
                set 
                {
                    if (customerPrice != value)
                    {
                        customerPrice = value;
                        OnPropertyChanged("CustomerPrice");
                    }
                }
            }

            public event PropertyChangedEventHandler PropertyChanged;

            /// <summary>
            /// 通知绑定属性改变
            /// </summary>
            /// <param name="propertyName">属性名称</param>
            void OnPropertyChanged(string propertyName)
            {
                // A null check guards against raising the event before anything has subscribed.
                if (PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
                }
            }
        }

        /// <summary>
        /// Ignores events with a null Config. Otherwise updates a stored config (ID above 0) or
        /// adds a new one, then reloads the print fee control from the saved object.
        /// </summary>
        void SavePrintFee(object sender, PrintFeeConfigControl.PrintFeeConfigEventArgs e)
        {
            if (e.Config != null)
            {
                try
                {
                    PrintFeeCalculate config = e.Config;
                    PrintFeeCalculateBll pfcBll = BllFactory.GetBll<PrintFeeCalculateBll>();
                    if (config.PrintFeeCalculateID > 0)
                    {
                        pfcBll.UpdatePrintFeeCalculate(config);
                    }
                    else
                    {
                        pfcBll.AddPrintFeeCalculate(config);
                    }

                    // Reloading from the saved object lets the control show the stored values and
                    // keep its ID for the next save.
                    calPrintFee.Calculate = config;
                    calPrintFee.LoadCalculate();

                    ShowInfo("保存成功", "保存成功");
                }
                catch (Exception ex)
                {
                    ShowException(ex, "保存印工费用设置失败");
                }
            }
        }

        /// <summary>
        /// Acts only on a stored config; an unsaved one (ID not above 0) is ignored without a
        /// prompt, and a declined confirmation changes nothing.
        /// </summary>
        void DeletePrintFee(object sender, PrintFeeConfigControl.PrintFeeConfigEventArgs e)
        {
            if (e.Config != null && e.Config.PrintFeeCalculateID > 0)
            {
                if (!ShowAsk("您真的要删除吗？", "确认删除"))
                    return;
                try
                {
                    PrintFeeCalculateBll pfcBll = BllFactory.GetBll<PrintFeeCalculateBll>();
                    pfcBll.DeletePrintFeeCalculate(e.Config.PrintFeeCalculateID);

                    // After deletion the control shows a blank default config, so a later save
                    // adds a new record.
                    calPrintFee.Calculate = new PrintFeeCalculate() { PrintMachine = 0, Customer = 0 };
                    calPrintFee.LoadCalculate();
                }
                catch (Exception ex)
                {
                    ShowException(ex, "删除印工费用设置失败");
                }
            }
        }

        void WindowLoaded(object sender, RoutedEventArgs e)
        {
            // All data is already loaded in the constructor before this check runs. Close runs
            // WindowClosing at once, so the method returns before a usage is started.
            if (!CheckPermission(Permissions.FeeConfig))
            {
                Close();
                return;
            }

            CustomerStatistics.AddFunctionUsage(FunctionIDList.FEE_CONFIG);
        }

        /// <summary>
        /// Ends the function usage record for this window.
        /// </summary>
        void WindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            CustomerStatistics.FinishCurrentFunctionUsage();
        }
    }
}
