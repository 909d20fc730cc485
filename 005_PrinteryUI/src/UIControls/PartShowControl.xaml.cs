/*
 * A user control that shows a summary of one Part. A Part dependency property's change callback
 * runs PartChanged. PartChanged shows or hides the borrow checkbox and the back-print area, shows
 * Amount times Multiple, and builds front and back craft texts by looking up each PartArt in
 * PrintArtsBll and asking its Calculator for a description. When the part is not printed face and
 * back, or the back equals the face, PartChanged also clears back data on the Part itself, so
 * showing a part changes the model. DeleteSelf lets the parent remove the control.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Printery.Model;
using Printery.UI.Code.Calculate;
using Bll;
using Printery.Bll;

namespace Printery.UI.UIControls
{
    /// <summary>
    /// PartShowControl.xaml 的交互逻辑
    /// </summary>
    public partial class PartShowControl : UserControl
    {
        /// <summary>
        /// Set once in the static constructor, before any instance exists.
        /// </summary>
        private static DependencyProperty PartProperty = null;

        static PartShowControl()
        {
            PartProperty = DependencyProperty.Register("Part",
                        typeof(Part),
                        typeof(PartShowControl),
                        new FrameworkPropertyMetadata(
                            delegate(DependencyObject d, DependencyPropertyChangedEventArgs e)
                            {
                                // WPF calls this only when the Part reference changes, including
                                // to null; edits to the same Part's properties do not refresh the
                                // display.
                                PartShowControl control = (PartShowControl)d;
                                control.PartChanged();
                            }));
        }
        public PartShowControl()
        {
            InitializeComponent();
            // Bindings inside topBorder resolve against this control, so they can read Part
            // through its property.
            topBorder.DataContext = this;
        }
        public Part Part
        {
            get { return (Part)GetValue(PartProperty); }
            set { SetValue(PartProperty, value); }
        }
        /// <summary>
        /// Raised by DeleteClick with this control as sender; nothing happens when no handler is
        /// attached.
        /// </summary>
        public event EventHandler DeleteSelf;
        private void DeleteClick(object sender, RoutedEventArgs e)
        {
            if (DeleteSelf != null)
            {
                DeleteSelf(this, new EventArgs());
            }
        }

        private void Amount_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Shows the raw Amount, or empty when no Part is set; the multiplied total is set only
            // in PartChanged.
            lblAmount.Content=Part==null?"":Part.Amount.ToString();

        }

        private void PartChanged()
        {
            if (Part == null)
                return;
            // The borrow checkbox appears only for customer-supplied material parts.
            if (Part.IsCustomerMaterial)
            {
                chkIsBorrow.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                chkIsBorrow.Visibility = System.Windows.Visibility.Collapsed;
            }
            // Face-and-back parts show the same-as-back checkbox; the back area appears only when
            // the back differs, otherwise back data is cleared.
            if (Part.PrintMode == PrintMode.FaceBack)
            {
                chkIsSameOfBack.Visibility = System.Windows.Visibility.Visible;
                if (!Part.IsSameOfBack)
                {
                    grdBackPrint.Visibility = System.Windows.Visibility.Visible;
                }
                else if (Part.IsSameOfBack)
                {
                    // ClearBack writes into the bound Part, so its back crafts and colour are
                    // lost, not just hidden.
                    ClearBack();
                    grdBackPrint.Visibility = System.Windows.Visibility.Collapsed;
                }
            }
            else
            {
                chkIsSameOfBack.Visibility = System.Windows.Visibility.Collapsed;
                grdBackPrint.Visibility = System.Windows.Visibility.Collapsed;
                ClearBack();
            }
            // For example Amount 500 and Multiple 2 display 1000.
            int amount = Part.Amount * Part.Multiple;
            lbSumAmount.Content =amount.ToString();
            PrintArtsBll bll = BllFactory.GetBll<PrintArtsBll>();
            StringBuilder artInfo = new StringBuilder();
            if(Part.PrintMode==PrintMode.FaceBack&&Part.IsSameOfBack)
            {
                artInfo.Append("(正反面相同)");
            }

            if(Part.IsOtherColor)
                artInfo.Append("(加金银)");
            // Crafts whose lookup returns null are skipped; each shown craft adds its name, its
            // description in parentheses when that is non-empty, and a trailing separator.
            foreach (PartArt partArt in Part.PrintArts)
            {
                Model.PrintArts art = bll.GetPrintArts(partArt.Art);
                if (art != null)
                {
                    Calculator calculator = Calculator.CreateCalculator(art.Calculator);
                    string describe = calculator.GetDescribe(partArt.Data);
                    if (!string.IsNullOrEmpty(describe))
                        describe = "(" + describe + ")";
                    artInfo.AppendFormat("{0}{1}、", art.Name, describe);

                }
            }
            // Removes trailing separators, so crafts A with description x and B give "A(x)、B".
            lbPartArt.Content = artInfo.ToString().TrimEnd('、');

            // The back text is built the same way, but only for face-and-back parts whose back
            // differs from the face.
            if (Part.PrintMode == PrintMode.FaceBack && !Part.IsSameOfBack)
            {
                StringBuilder backArtInfo = new StringBuilder();
                if (Part.BackIsOtherColor)
                    backArtInfo.Append("(加金银)");
                foreach (PartArt partArt in Part.BackPrintArts)
                {
                    Model.PrintArts art = bll.GetPrintArts(partArt.Art);
                    if (art != null)
                    {
                        Calculator calculator = Calculator.CreateCalculator(art.Calculator);
                        string describe = calculator.GetDescribe(partArt.Data);
                        if (!string.IsNullOrEmpty(describe))
                            describe = "(" + describe + ")";
                        backArtInfo.AppendFormat("{0}{1}、", art.Name, describe);

                    }
                }
                lbBackPartArt.Content = backArtInfo.ToString().TrimEnd('、');
                // This final block decides the back area's visibility, overriding what the earlier
                // branches set.
                grdBackPrint.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                grdBackPrint.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Needs a non-null Part with a non-null BackPrintArts list; PartChanged calls it only
        /// after its null check.
        /// </summary>
        private void ClearBack()
        {
            Part.BackIsOtherColor = false;
            Part.BackPrintArts.Clear();
            Part.BackPartColor = null;
        }

        /// <summary>
        /// Copies face settings to the back; only crafts marked IsDouble are cloned into the back
        /// list, each flagged IsBack.
        /// </summary>
        private void FaceToBack()
        {
            Part.BackIsOtherColor = Part.IsOtherColor;
            Part.BackPrintArts.Clear();
            PrintArtsBll artBll = BllFactory.GetBll<PrintArtsBll>();
            foreach(PartArt part in Part.PrintArts)
            {
                Model.PrintArts art = artBll.GetPrintArts(part.Art);
                if(art!=null&&art.IsDouble)
                {
                    PartArt backPartArt = (PartArt)part.Clone();
                    backPartArt.IsBack = true;
                    Part.BackPrintArts.Add(backPartArt);
                }
            }
            // Colour values are copied into an existing BackPartColor; when either colour object
            // is null the back colour is left as it is and none is created.
            if (Part.PartColor != null && Part.BackPartColor != null)
            {
                Part.BackPartColor.C = Part.PartColor.C;
                Part.BackPartColor.M = Part.PartColor.M;
                Part.BackPartColor.K = Part.PartColor.K;
                Part.BackPartColor.Y = Part.PartColor.Y;
                Part.BackPartColor.HasSpecial = Part.PartColor.HasSpecial;
                Part.BackPartColor.Special = Part.PartColor.Special;
                Part.BackPartColor.Gold = Part.PartColor.Gold;
                Part.BackPartColor.Argent = Part.PartColor.Argent;
                Part.BackPartColor.HasGoldSpecial = Part.PartColor.HasGoldSpecial;
                Part.BackPartColor.GoldSpecial = Part.PartColor.GoldSpecial;
            }
        }


    }
}
