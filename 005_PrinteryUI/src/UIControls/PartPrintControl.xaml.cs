/*
 * Builds a read-only summary of one print part from a Part object. It fills a set of labels and
 * text blocks one after another in the second constructor: page count and sheets, amounts, open
 * size, manuscripts, machine and print mode, front and back colours and print arts, remarks, and
 * templets. Ids on the part are turned into names through the matching business-layer objects, and
 * anything that does not resolve is left out or shown as empty. The back-side row is shown only
 * when the part prints both sides with different content; otherwise the row is collapsed.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Printery.Model;
using Printery.Bll;
using Bll;
using Torravio.Common;
using Printery.UI.Code.Calculate;
using Printery.UI.Code;

namespace Printery.UI.UIControls
{
    /// <summary>
    /// PartPrintControl.xaml 的交互逻辑
    /// </summary>
    public partial class PartPrintControl : UserControl
    {
        public PartPrintControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The topGrid DataContext serves the XAML bindings, while the code below writes into the
        /// other labels directly.
        /// </summary>
        public PartPrintControl(int index, Part part)
            : this()
        { 
            this.topGrid.DataContext = part;
            
            lbNeedSplit.Content = part.IsNeedSplit ? "剖开" : "";
            StringBuilder sb = new StringBuilder();
            // The P count comes first only when it is positive; the sheet count is always written.
            if (part.P > 0)
            {
                sb.AppendFormat("{0}P ", part.P);
            }
            sb.Append("印张" + part.PrintPapers + " 张");
            lbPOrPapers.Content = sb.ToString();

            // The last figure is Amount times Multiple: Amount 1000 and Multiple 2 give 2000.
            lbAmount.Content = string.Format("正数{0}张 放数{1}张 共{2}张 总数{3}张", part.JustAmount, part.WasteAmount, part.Amount,part.Amount * part.Multiple);
            lbMultiple.Content = part.Multiple + "手";

            StringBuilder sbOther = new StringBuilder();
            if (part.IsOverSize)
            {
                sbOther.Append(" 超规格");
            }
            if (part.IsCustomerMaterial)
            {
                sbOther.Append(" 自来纸");
                if (part.IsBorrow) sbOther.Append("(暂借)");
            }
            lbOther.Content = sbOther.ToString();

            OpenSizeBll openSizeBll = BllFactory.GetBll<OpenSizeBll>();
            OpenSize openSize = openSizeBll.GetOpenSize(part.OpenSize);

            // An open size that cannot be found gives an empty label rather than an error.
            this.lbOpenSize.Content = openSize == null ? "" : string.Format("{0}{1}开", EnumUtils.GetName(openSize.Spec), openSize.Papers);

            StringBuilder sbManuscript = new StringBuilder();
            var mBll = BllFactory.GetBll<ManuscriptBll>();
            foreach (var m in part.Manuscripts)
            {
                sbManuscript.AppendFormat("{0} ", mBll.GetManuscriptName(m));
            }
            // Names are joined with spaces, and TrimEnd drops the space left after the last one.
            lbManuscript.Text = sbManuscript.ToString().TrimEnd();

            var machineBll = BllFactory.GetBll<PrintMachineBll>();
            var machine = machineBll.GetPrintMachine(part.Machine);
            lbMachine.Content = machine == null ? "" : machine.Name;
            lbPrintMode.Content = EnumUtils.GetName(part.PrintMode);

            var artBll = BllFactory.GetBll<PrintArtsBll>();
            StringBuilder sbArt = new StringBuilder();
            // The front text is marked as covering both sides only for two-sided printing with an
            // identical back.
            if (part.PrintMode == PrintMode.FaceBack && part.IsSameOfBack)
            {
                sbArt.Append("(正反面相同)");
            }

            if (part.IsOtherColor)
                sbArt.Append("(加金银)");

            // Colours are added in a fixed order, M, C, Y, K, special, gold, silver and special
            // gold or silver, each followed by the list separator that is trimmed off at the end.
            if (part.PartColor != null)
            {
                if (part.PartColor.M)
                {
                    sbArt.Append("M、");
                }
                if (part.PartColor.C)
                {
                    sbArt.Append("C、");
                }
                if (part.PartColor.Y)
                {
                    sbArt.Append("Y、");
                }
                if (part.PartColor.K)
                {
                    sbArt.Append("K、");
                }
                if (part.PartColor.HasSpecial)
                {
                    sbArt.Append(string.Format("专色({0})、", part.PartColor.Special));
                }
                if (part.PartColor.Gold)
                {
                    sbArt.Append("金、");
                }
                if (part.PartColor.Argent)
                {
                    sbArt.Append("银、");
                }
                if (part.PartColor.HasGoldSpecial)
                {
                    sbArt.Append(string.Format("专用金银({0})、", part.PartColor.GoldSpecial));
                }
            }

            //非套印颜色的其它印刷工艺
            foreach (var partArt in part.PrintArts)
            {
                // Print arts whose id does not resolve are skipped without a trace.
                var pArt = artBll.GetPrintArts(partArt.Art);
                if (pArt != null)
                {
                    // The art's Calculator value picks the calculator that describes this art's
                    // data; a non-empty description is shown in brackets after the name, as in
                    // "Name(desc)".
                    var calculator = Calculator.CreateCalculator(pArt.Calculator);
                    string extension = calculator.GetDescribe(partArt.Data);
                    if (!string.IsNullOrEmpty(extension))
                        extension = "(" + extension + ")";
                    sbArt.AppendFormat("{0}{1}、", pArt.Name, extension);
                }
            }
            lbPrintArts.Text = sbArt.ToString().TrimEnd('、');

            // The back block is built only for two-sided printing whose back differs from the
            // front, and it repeats the front logic using the Back fields.
            if (part.PrintMode == PrintMode.FaceBack && !part.IsSameOfBack)
            {
                StringBuilder sbArtBack = new StringBuilder();
                if (part.BackIsOtherColor)
                    sbArtBack.Append("(加金银)");

                if (part.BackPartColor != null)
                {
                    if (part.BackPartColor.M)
                    {
                        sbArtBack.Append("M、");
                    }
                    if (part.BackPartColor.C)
                    {
                        sbArtBack.Append("C、");
                    }
                    if (part.BackPartColor.Y)
                    {
                        sbArtBack.Append("Y、");
                    }
                    if (part.BackPartColor.K)
                    {
                        sbArtBack.Append("K、");
                    }
                    if (part.BackPartColor.HasSpecial)
                    {
                        sbArtBack.Append(string.Format("专色({0})、", part.BackPartColor.Special));
                    }
                    if (part.BackPartColor.Gold)
                    {
                        sbArtBack.Append("金、");
                    }
                    if (part.BackPartColor.Argent)
                    {
                        sbArtBack.Append("银、");
                    }
                    if (part.BackPartColor.HasGoldSpecial)
                    {
                        sbArtBack.Append(string.Format("专用金银({0})、", part.BackPartColor.GoldSpecial));
                    }
                }

                foreach (var fPartArt in part.BackPrintArts)
                {
                    var fPArt = artBll.GetPrintArts(fPartArt.Art);
                    if (fPArt != null)
                    {
                        var fCalculator = Calculator.CreateCalculator(fPArt.Calculator);
                        string fextension = fCalculator.GetDescribe(fPartArt.Data);
                        if (!string.IsNullOrEmpty(fextension))
                            fextension = "(" + fextension + ")";
                        sbArtBack.AppendFormat("{0}{1}、", fPArt.Name, fextension);
                    }
                }
                lbBackPrintArts.Text = sbArtBack.ToString().TrimEnd('、');
            }
            else
            {
                // MinHeight is set to zero as well, because in WPF a row's MinHeight wins over its
                // Height, so a nonzero value from the XAML would keep the row visible.
                rowBack.Height = new GridLength(0);
                rowBack.MinHeight = 0;
            }

            // Material and print remarks share one line with a space between them; a null remark
            // becomes empty text.
            lbRemark.Text = string.Format("{0} {1}", part.MaterialRemark, part.PrintRemark);

            StringBuilder sbTemplet = new StringBuilder();
            var comradeBll = BllFactory.GetBll<ComradeBll>();
            string factoryName = null;
            foreach (Templet t in part.Templets)
            {
                // Only the first templet with a positive Factory whose record can be found sets
                // the factory name; the factories of later templets are ignored.
                if (string.IsNullOrEmpty(factoryName) && t.Factory > 0)
                {
                    var c = comradeBll.GetComrade(t.Factory);
                    if (c != null) factoryName = c.Name;
                }

                // An entry shows only the sides with a count above zero, and every entry ends with
                // a space that TrimEnd removes after the last one.
                sbTemplet.AppendFormat("{0}{1}{2}{3} ",
                    EnumUtils.GetName(t.TempletType),
                    t.ObverseAmount > 0 ? ("正面" + t.ObverseAmount + "张") : "",
                    t.ReverseAmount > 0 ? ("反面" + t.ReverseAmount + "张") : "",
                    t.IsCustomer ? "(自来)" : "");
            }
            // The outside-factory prefix is inserted after the loop so that it leads the text.
            if (!string.IsNullOrEmpty(factoryName)) sbTemplet.Insert(0, "外协单位：" + factoryName + "  ");
            lbTemplet.Text = sbTemplet.ToString().TrimEnd();
        }
    }
}
