/*
 * Shows and edits the calculation settings of one post-process type. The constructor that takes a
 * PostProcessType builds a Calculator from the type's Calculator name, hosts the config control it
 * creates in spConfig, and binds that control two-way to Config.Config. A save raised by the
 * hosted control is passed on as the Save event after the type ID is stamped onto Config. Each
 * change of Config refreshes the delete button and status label. The parameterless constructor
 * builds no hosted control.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Printery.Model;
using Printery.UI.Code.Calculate;
using Printery.Bll;

namespace Printery.UI.UIControls
{
    /// <summary>
    /// PostProcessCalculatorConfigControl.xaml 的交互逻辑
    /// </summary>
    public partial class PostProcessCalculatorConfigControl : UserControl
    {
        #region Property/Private Field

        /// <summary>
        /// 关联机印后加工
        /// </summary>
        public PostProcessType PostProcessType { get; private set; }

        #region Config

        /// <summary>
        /// Stays null until the static constructor registers it.
        /// </summary>
        public static DependencyProperty ConfigProperty = null;

        public Printery.Model.PostProcessCalculate Config
        {
            get { return (Printery.Model.PostProcessCalculate)GetValue(ConfigProperty); }
            set { SetValue(ConfigProperty, value); }
        }

        static PostProcessCalculatorConfigControl()
        {
            // The callback runs whenever a new Config value is set and refreshes the delete button
            // and status. Changes made inside the same Config object do not trigger it.
            ConfigProperty = DependencyProperty.Register("Config", typeof(Printery.Model.PostProcessCalculate),
                typeof(PostProcessCalculatorConfigControl), new FrameworkPropertyMetadata(new PropertyChangedCallback((d, e) =>
                {
                    PostProcessCalculatorConfigControl ctrl = (PostProcessCalculatorConfigControl)d;
                    ctrl.OnConfigChanged();
                })));
        }

        #endregion Config

        #region Save Event

        public class PostProcessConfigEventArgs : EventArgs
        {
            public PostProcessCalculate Config { get; set; }
        }

        public event EventHandler<PostProcessConfigEventArgs> Save;

        public event EventHandler<PostProcessConfigEventArgs> Delete;

        #endregion Save Event

        /// <summary>
        /// Stays null when the type is null, its Calculator name is empty, or CreateConfigControl
        /// returns null.
        /// </summary>
        private BaseCalculateConfigControl configControl = null;

        #endregion Property/Private Field

        #region Ctor Init Load

        public PostProcessCalculatorConfigControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 机印后加工任意计算器
        /// </summary>
        public PostProcessCalculatorConfigControl(PostProcessType postProcessType)
            : this()
        {
            this.PostProcessType = postProcessType;
            this.topNode.DataContext = this;

            if (postProcessType != null && !string.IsNullOrEmpty(postProcessType.Calculator))
            {
                Calculator calc = Calculator.CreateCalculator(postProcessType.Calculator);
                this.configControl = calc.CreateConfigControl();
                if (this.configControl != null)
                {
                    // The path resolves against the DataContext set on the next line. The hosted
                    // control therefore reads and writes the Config property of this control's
                    // Config object.
                    this.configControl.SetBinding(BaseCalculateConfigControl.ConfigProperty, new Binding("Config.Config") { Mode = BindingMode.TwoWay });
                
                    this.configControl.DataContext = this;
                    this.configControl.SaveConfig += (s, e) =>
                    {
                        // Without a Config or a Save subscriber, the hosted control's save is
                        // ignored.
                        if (this.Config != null && this.Save != null)
                        {
                            // The value falls back to 0 when there is no type.
                            this.Config.PostProcessType = this.PostProcessType == null ? 0 : this.PostProcessType.PostProcessTypeID;
                            this.Save(this, new PostProcessConfigEventArgs { Config = this.Config });
                            // The refresh is called by hand because Save handlers may assign an ID
                            // to the same Config object, which does not fire the property
                            // callback. For example, an ID going from 0 to 5 enables delete.
                            this.OnConfigChanged();
                        }
                    };
                    this.spConfig.Children.Add(this.configControl);
                }
            }
        }

        #endregion Ctor Init Load


        #region Event Handler
        private void OnConfigChanged()
        {
            // An ID above zero marks a stored config. Null or 0 disables delete and shows the
            // not-set text.
            if (this.Config != null && this.Config.PostProcessCalculateID >0)
            {
                this.btnDelete.IsEnabled = true;
                this.lblStatus.Content = "";
            }
            else
            {
                this.btnDelete.IsEnabled = false;
                this.lblStatus.Content = "(未设)";
            }
        }

        private void DeleteClick(object sender, RoutedEventArgs e)
        {
            // Delete is raised only for a stored config that has a subscriber.
            if (this.Config != null && this.Config.PostProcessCalculateID > 0 && this.Delete != null)
            {
                this.Delete(this, new PostProcessConfigEventArgs { Config = this.Config });
            }
        }

        #endregion Event Handler
    }
}
