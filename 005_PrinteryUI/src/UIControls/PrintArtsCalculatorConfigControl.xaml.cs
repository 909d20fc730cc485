/*
 * Edits one print art's fee rule. The constructor asks the art's calculator for a config control
 * and binds that control two way to Config.Config. When the child control saves, this control
 * stamps the art's ID on the rule and raises Save. It raises Delete only for a rule that already
 * has an ID. OnConfigChanged runs whenever Config is replaced and after each save, and it keeps
 * the delete button and status label in line with whether the rule is saved.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Printery.Model;
using Printery.UI.Code.Calculate;

namespace Printery.UI.UIControls
{
    /// <summary>
    /// Edits one print art's fee rule with its calculator's config control: the print-arts twin
    /// of PostProcessCalculatorConfigControl.
    /// </summary>
    public partial class PrintArtsCalculatorConfigControl : UserControl
    {
        public class PrintArtsConfigEventArgs : EventArgs
        {
            public PrintArtsCalculate Config { get; set; }
        }

        public event EventHandler<PrintArtsConfigEventArgs> Save;

        public event EventHandler<PrintArtsConfigEventArgs> Delete;

        /// <summary>
        /// Every replacement of Config refreshes the delete button and the status label.
        /// </summary>
        public static DependencyProperty ConfigProperty = DependencyProperty.Register("Config", typeof(PrintArtsCalculate),
            typeof(PrintArtsCalculatorConfigControl), new FrameworkPropertyMetadata((d, e) => ((PrintArtsCalculatorConfigControl)d).OnConfigChanged()));

        public PrintArtsCalculate Config
        {
            get { return (PrintArtsCalculate)GetValue(ConfigProperty); }
            set { SetValue(ConfigProperty, value); }
        }

        public PrintArts PrintArts { get; private set; }

        public PrintArtsCalculatorConfigControl(PrintArts printArts)
        {
            InitializeComponent();
            PrintArts = printArts;
            // The XAML's bindings resolve against this control, so they can reach Config and
            // PrintArts.
            topNode.DataContext = this;

            Calculator calc = Calculator.CreateCalculator(printArts.Calculator);
            // If there is no calculator or no config control, nothing is added and Save is never
            // raised.
            BaseCalculateConfigControl configControl = calc == null ? null : calc.CreateConfigControl();
            if (configControl != null)
            {
                // The child control edits the rule's config text in place. Because of the two-way
                // binding, its changes land in Config.Config.
                configControl.SetBinding(BaseCalculateConfigControl.ConfigProperty, new Binding("Config.Config") { Mode = BindingMode.TwoWay });
                configControl.DataContext = this;
                configControl.SaveConfig += (s, e) =>
                {
                    // A save is dropped when no rule is set or no one listens.
                    if (Config != null && Save != null)
                    {
                        // The art's ID is set before raising the event, so the handler saves a
                        // rule tied to this art.
                        Config.PrintArts = printArts.PrintArtsID;
                        Save(this, new PrintArtsConfigEventArgs { Config = Config });
                        // Refreshes afterwards, because the handler may have given a new rule its
                        // ID.
                        OnConfigChanged();
                    }
                };
                spConfig.Children.Add(configControl);
            }
        }

        private void OnConfigChanged()
        {
            // Only a positive ID counts as saved. An unsaved rule shows a marker in the status
            // label and cannot be deleted.
            bool saved = Config != null && Config.PrintArtsCalculateID > 0;
            btnDelete.IsEnabled = saved;
            lblStatus.Content = saved ? "" : "(未设)";
        }

        private void DeleteClick(object sender, RoutedEventArgs e)
        {
            // Delete is raised only for a saved rule that has a listener.
            if (Config != null && Config.PrintArtsCalculateID > 0 && Delete != null)
                Delete(this, new PrintArtsConfigEventArgs { Config = Config });
        }
    }
}
