/*
 * Edits a print fee setup held in a private PrintFeeConfig that the XAML binds to: a base fee, an
 * add-mode flag, three per-kilo prices and a list of ladder rows. A caller sets Calculate and then
 * calls LoadCalculate, which fills the config either with zeros or from the XML in
 * Calculate.Config. Rows are added to and removed from LadderFee directly. Saving writes the
 * config back into Calculate.Config before raising Save. Cancelling raises Delete. Both events
 * pass the control's own Calculate object.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Printery.Model;
using Torravio.Common.Xml;
using Printery.UI.UIControls;

namespace Printery.UI.Code.Calculate
{
    /// <summary>
    /// PrintFeeConfigControl.xaml 的交互逻辑
    /// </summary>
    public partial class PrintFeeConfigControl : UserControl
    {
        public class PrintFeeConfigEventArgs : EventArgs
        {
            private PrintFeeCalculate config;

            public PrintFeeCalculate Config
            {
                get { return config; }
                set { config = value; }
            }
        }

        public event EventHandler<PrintFeeConfigEventArgs> Save;

        public event EventHandler<PrintFeeConfigEventArgs> Delete;

        public PrintFeeConfigControl()
        {
            this.InitializeComponent();

            // The config is created once and never replaced, so this DataContext stays valid;
            // LoadCalculate only overwrites its fields.
            this.Config = new PrintFeeConfig();

            this.topNode.DataContext = this.Config;
        }

        private PrintFeeConfig _config;
        private PrintFeeConfig Config
        {
            get { return _config; }
            set { _config = value; }
        }

        private PrintFeeCalculate _Calculate;

        public PrintFeeCalculate Calculate
        {
            get { return _Calculate; }
            set
            {
                _Calculate = value;

            }
        }

        public void LoadCalculate()
        {
            // An ID of zero marks a record with no stored setup: every field resets to zero or
            // empty and the cancel button is disabled. Calculate must be set before this call, or
            // this line throws.
            if (this.Calculate.PrintFeeCalculateID == 0)
            {
                this.lblStatus.Content = "未设置";
                this.lblStatus.Foreground = Brushes.Gray;
                this.btnCancell.IsEnabled = false;

                this.Config.BaseFee = 0;
                this.Config.IsAddMode = false;
                this.Config.KilloPrice = 0;
                this.Config.KilloOverSizePrice = 0;
                this.Config.KilloOtherColorPrice = 0;
                this.Config.LadderFee.Clear();
            }
            else
            {
                PrintFeeConfig c = XmlSerializeUtils.DeSerialize<PrintFeeConfig>(this.Calculate.Config);

                this.lblStatus.Content = "已设置";
                this.lblStatus.Foreground = Brushes.Green;
                this.btnCancell.IsEnabled = true;

                this.Config.BaseFee = c.BaseFee;
                this.Config.IsAddMode = c.IsAddMode;
                this.Config.KilloPrice = c.KilloPrice;
                this.Config.KilloOverSizePrice = c.KilloOverSizePrice;
                this.Config.KilloOtherColorPrice = c.KilloOtherColorPrice;
                // The list is cleared before copying, so rows from a previously loaded record do
                // not mix with these.
                this.Config.LadderFee.Clear();
                foreach (PrintLadderFeeConfig config in c.LadderFee)
                {
                    this.Config.LadderFee.Add(config);
                }
            }
        }

        private void DeleteClick(object sender, RoutedEventArgs e)
        {
            // A Tag that is not a PrintLadderFeeConfig is ignored, but a sender that is not an
            // ImageButton throws at this cast.
            ImageButton b = (ImageButton)sender;

            PrintLadderFeeConfig config = b.Tag as PrintLadderFeeConfig;

            if (config != null) this.Config.LadderFee.Remove(config);
        }

        private void AddClick(object sender, RoutedEventArgs e)
        {
            this.Config.LadderFee.Add(new PrintLadderFeeConfig());
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // The config is serialized first, so the record handed to Save already carries the
            // edited values.
            this.Calculate.Config = XmlSerializeUtils.Serialize(this.Config);
            if (this.Save != null)
            {
                this.Save(this, new PrintFeeConfigEventArgs { Config = this.Calculate });
            }
        }

        private void btnCancell_Click(object sender, RoutedEventArgs e)
        {
            if (this.Delete != null)
            {
                this.Delete(this, new PrintFeeConfigEventArgs { Config = this.Calculate });
            }
        }


    }
}
