/*
 * Fee engine for a Processing. CalculateFee prices every part: its material, front print, back
 * print, each print art and each templet. It then prices every post-process, storing on each item
 * its fee, rounded final fee, error flag and log. CalculateTotal then sums the final fees by
 * category and applies the customer's discounts. Each item's calculation runs inside Run, so an
 * exception gives that item a zero fee and one error instead of stopping the rest. Rule lookup,
 * started-thousand counting, minimum fees and rounding are shared with the generic calculators in
 * ConfigCalculator.
 */
using System;
using System.Linq;
using Printery.Bll;
using Printery.Configuration;
using Printery.Model;
using Torravio.Common;
using Torravio.Common.Xml;

namespace Printery.UI.Code.Calculate
{
    /// <summary>
    /// 费用计算: fills each fee of a quote or job from its rule and sums the totals. Every fee keeps
    /// its log and error flag; FinalFee starts as the rounded fee and may then be changed by hand.
    /// </summary>
    public static class FeeCalculateExtension
    {
        static FeeCalculateExtension()
        {
            // Creating PartBll subscribes its open-size rule to Part.
            BllFactory.GetBll<global::Bll.PartBll>();
        }

        /// <summary>
        /// Recalculates every part and post-process, then the totals.
        /// </summary>
        public static void CalculateFee(this Processing p)
        {
            // The order matters: parts first, then post-processes, then totals, because
            // CalculateTotal sums the Final fees these calls have just written.
            foreach (Part part in p.Parts) part.CalculateFee(p);
            foreach (PostProcess pp in p.PostProcesses) pp.CalculateFee(p);
            p.CalculateTotal();
        }

        public static void CalculateFee(this Part part, Processing p)
        {
            // Recalculating overwrites every Final fee with the newly rounded value, replacing any
            // edits made by hand.
            CalculateResult r = Run(() => part.CalculateMaterialFee());
            // The part's open-size message, if any, counts as a material error, so
            // MaterialHasError also flags a bad open size while the material fee itself is kept.
            string openSizeError = part["OpenSize"];
            if (openSizeError != null) r.Errors.Add(openSizeError);
            part.MaterialFee = r.Result;
            part.FinalMaterialFee = Round(r.Result);
            part.MaterialHasError = r.Errors.Count > 0;
            part.MaterialCalculateLog = GetLog(r);

            r = Run(() => part.CalculatePrintFee(p, false));
            part.PrintFee = r.Result;
            part.FinalPrintFee = Round(r.Result);
            part.PrintFeeHasError = r.Errors.Count > 0;
            part.PrintFeeCalculateLog = GetLog(r);

            // The same method with isBack true; a single-sided part gives 0 with no error.
            r = Run(() => part.CalculatePrintFee(p, true));
            part.BackPrintFee = r.Result;
            part.BackFinalPrintFee = Round(r.Result);
            part.BackPrintFeeHasError = r.Errors.Count > 0;
            part.BackPrintFeeCalculateLog = GetLog(r);

            // Front and back arts are priced alike; an unknown art, or a calculator that is not a
            // PartArtCalculator, gives a zero fee with an error.
            foreach (PartArt art in part.PrintArts.Concat(part.BackPrintArts))
            {
                PrintArts pa = BllFactory.GetBll<global::Bll.PrintArtsBll>().GetPrintArts(art.Art);
                PartArtCalculator c = pa == null ? null : Calculator.CreateCalculator(pa.Calculator) as PartArtCalculator;
                r = c == null ? Error("没找到指定印刷工艺的计算器") : Run(() => c.Calculate(p, part, art));
                art.Fee = r.Result;
                art.FinalFee = Round(r.Result);
                art.HasError = r.Errors.Count > 0;
                art.CalculateLog = GetLog(r);
            }
            // Front and back art fees are summed separately, and CalculateTotal adds them together
            // again.
            part.ArtFee = part.PrintArts.Sum(d => d.Fee);
            part.FinalArtFee = part.PrintArts.Sum(d => d.FinalFee);
            part.BackArtFee = part.BackPrintArts.Sum(d => d.Fee);
            part.BackFinalArtFee = part.BackPrintArts.Sum(d => d.FinalFee);

            foreach (Templet t in part.Templets)
            {
                r = Run(() => t.CalculateTempletFee(p, part));
                t.Fee = r.Result;
                t.FinalFee = Round(r.Result);
                t.HasError = r.Errors.Count > 0;
                t.CalculateLog = GetLog(r);
            }
            // TempletFee sums the unrounded fees and FinalTempletFee the rounded ones, so the two
            // can differ by each templet's rounding.
            part.TempletFee = part.Templets.Sum(d => d.Fee);
            part.FinalTempletFee = part.Templets.Sum(d => d.FinalFee);
        }

        public static void CalculateFee(this PostProcess pp, Processing p)
        {
            PostProcessType type = BllFactory.GetBll<global::Bll.PostProcessTypeBll>().GetPostProcessType(pp.PostProcessType);
            PostProcessCalculator c = type == null ? null : Calculator.CreateCalculator(type.Calculator) as PostProcessCalculator;
            // The post-process calculator receives every part of the processing.
            CalculateResult r = c == null ? Error("没找到指定后加工的计算器") : Run(() => c.Calculate(p, p.Parts, pp));
            pp.Fee = r.Result;
            pp.FinalFee = Round(r.Result);
            pp.HasError = r.Errors.Count > 0;
            pp.CalculateLog = GetLog(r);
        }

        /// <summary>
        /// Sums the parts' and post-processes' final fees and applies the customer's discount
        /// (Discount ratios are percentages; none means 100): Workshop applies to printing and
        /// print arts. A customer with no Discount row pays its MaterialFeeRatio on materials and
        /// its FeeRatio on the rest; a ratio of 0 means the default setting.
        /// </summary>
        public static void CalculateTotal(this Processing p)
        {
            // With customer 0 both lookups are skipped, so every discount is 100 and each final
            // total is just the rounded sum.
            Discount d = p.Customer > 0 ? BllFactory.GetBll<global::Bll.DiscountBll>().GetDiscountByCustomer(p.Customer) : null;
            // The customer's own ratios are read only when no Discount row exists; a customer id
            // with no Comrade also falls back to 100.
            Comrade c = d == null && p.Customer > 0 ? BllFactory.GetBll<global::Bll.ComradeBll>().GetComrade(p.Customer) : null;
            int materialRatio = c == null ? 100 : GetRatio(c.MaterialFeeRatio, EnvironmentKeys.DEFAULT_MATERIAL_RATIO);
            int feeRatio = c == null ? 100 : GetRatio(c.FeeRatio, EnvironmentKeys.DEFAULT_FEE_RATIO);
            // With a Discount row, a null category means 100, not the customer's ratio.
            p.MaterialsDiscount = d == null ? materialRatio : d.Materials ?? 100;
            p.TempletDiscount = d == null ? feeRatio : d.Templet ?? 100;
            p.PrintDiscount = d == null ? feeRatio : d.Workshop ?? 100;
            p.PostProcessDiscount = d == null ? feeRatio : d.PostProcess ?? 100;

            p.MaterialsFee = p.Parts.Sum(x => x.FinalMaterialFee);
            p.TempletFee = p.Parts.Sum(x => x.FinalTempletFee);
            p.PrintFee = p.Parts.Sum(x => x.FinalPrintFee + x.BackFinalPrintFee);
            p.ArtFee = p.Parts.Sum(x => x.FinalArtFee + x.BackFinalArtFee);
            p.PostProcessFee = p.PostProcesses.Sum(x => x.FinalFee);

            // Example: PrintFee 1234.56 with PrintDiscount 90 gives 1111.104, which rounds to
            // 1111.10 in cents or 1111 in whole yuan.
            p.FinalMaterialsFee = Round(p.MaterialsFee * (decimal)p.MaterialsDiscount / 100);
            p.FinalTempletFee = Round(p.TempletFee * (decimal)p.TempletDiscount / 100);
            p.FinalPrintFee = Round(p.PrintFee * (decimal)p.PrintDiscount / 100);
            // Print arts use the printing discount, as there is no separate art discount.
            p.FinalArtFee = Round(p.ArtFee * (decimal)p.PrintDiscount / 100);
            p.FinalPostProcessFee = Round(p.PostProcessFee * (decimal)p.PostProcessDiscount / 100);

            // Fee is the undiscounted sum of the items' final fees; FinalFee sums the separately
            // rounded category totals.
            p.Fee = p.MaterialsFee + p.TempletFee + p.PrintFee + p.ArtFee + p.PostProcessFee;
            p.FinalFee = p.FinalMaterialsFee + p.FinalTempletFee + p.FinalPrintFee + p.FinalArtFee + p.FinalPostProcessFee;
        }

        static int GetRatio(int ratio, string defaultKey)
        {
            // Any ratio of 0 or below reads the default from the environment setting under
            // defaultKey; a ratio such as 85 is used as it is.
            return ratio > 0 ? ratio : BllFactory.GetBll<global::Bll.System.EnvironmentBll>().GetEnvironmentInt(defaultKey);
        }

        /// <summary>
        /// The first open-size message of the parts, or null when every part passes.
        /// </summary>
        public static string ValidateOpenSize(this Processing p)
        {
            return p.Parts.Select(d => d["OpenSize"]).FirstOrDefault(e => e != null);
        }

        /// <summary>
        /// Sheets (Amount × Multiple) × the material's price per sheet; paper brought by the
        /// customer costs nothing.
        /// </summary>
        public static CalculateResult CalculateMaterialFee(this Part part)
        {
            CalculateResult result = new CalculateResult();
            if (part.IsCustomerMaterial)
            {
                result.Logs.Add("客户自来纸，不计材料费");
                return result;
            }
            Material m = BllFactory.GetBll<global::Bll.MaterialBll>().GetMaterial(part.Material);
            if (m == null)
            {
                result.Errors.Add("没有选择材料");
                return result;
            }
            // Example: Amount 500 × Multiple 4 = 2000 sheets, which at 0.35 each cost 700.
            int paper = part.Amount * part.Multiple;
            result.Result = paper * m.ProcessPrice;
            result.Logs.Add(string.Format("[{0}单价]{1}*[总数]{2}={3}", m.Name, m.ProcessPrice, paper, result.Result));
            return result;
        }

        /// <summary>
        /// One side's print fee by the PrintFeeConfig rule of the part's machine and the customer
        /// (falling back to customer 0, then machine 0). A single-sided part has no back fee; a
        /// back with no colours of its own prints the front's.
        /// </summary>
        public static CalculateResult CalculatePrintFee(this Part part, Processing p, bool isBack)
        {
            CalculateResult result = new CalculateResult();
            // A single-sided part's back gives zero, with no log and no error.
            if (isBack && part.PrintMode == PrintMode.Single) return result;
            // A back without colours of its own also takes the front's other-colour flag.
            PartColor color = isBack && part.BackPartColor != null ? part.BackPartColor : part.PartColor;
            bool otherColor = isBack && part.BackPartColor != null ? part.BackIsOtherColor : part.IsOtherColor;

            int machine = part.Machine;
            int customer = p.Customer;
            var bll = BllFactory.GetBll<global::Bll.PrintFeeCalculateBll>();
            // machine and customer come back as the pair whose rule matched, and the log below
            // reports it.
            PrintFeeCalculate cal = FindRule((m, c) => bll.GetPrintFeeCalculateByMachine(m, c), ref machine, ref customer);
            if (cal == null)
            {
                result.Errors.Add("没有配置印刷费用计算规则");
                return result;
            }
            // This is not caught here; when called through CalculateFee, a malformed rule throws
            // up to Run, which turns it into an error.
            PrintFeeConfig config = XmlSerializeUtils.DeSerialize<PrintFeeConfig>(cal.Config);
            result.Logs.Add(string.Format("{0}印刷，机台{1}客户{2}的计算规则", isBack ? "背面" : "正面", machine, customer));

            // Each of the eight flags that is set counts as one colour: C, M, Y, K plus a special
            // gives 5.
            int colors = color == null ? 0 : new[] { color.C, color.M, color.Y, color.K, color.HasSpecial, color.Gold, color.Argent, color.HasGoldSpecial }.Count(c => c);
            // These are net sheets, not doubled for splitting as GetPaper does.
            int paper = part.GetJustPaperAmount();
            // This is computed even when a ladder tier applies, so its round-up log can appear
            // either way; the other-colour charge also uses it.
            int thousands = GetThousands(result, paper);
            // Picks the smallest tier that still covers the sheets: with tiers of 500 and 2000,
            // 800 sheets take the 2000 tier's flat price per colour. Above the largest tier, the
            // thousand price applies.
            PrintLadderFeeConfig ladder = config.LadderFee.Where(d => d.Papers >= paper).OrderBy(d => d.Papers).FirstOrDefault();
            decimal price;
            if (ladder != null)
            {
                price = ladder.Price;
                result.Logs.Add(string.Format("[印张数]{0}不超过{1}张，每色{2}", paper, ladder.Papers, price));
            }
            else
            {
                decimal killoPrice = part.IsOverSize ? config.KilloOverSizePrice : config.KilloPrice;
                // Example: 2300 sheets count as 3 thousands; at 40 per thousand that is 120 per
                // colour.
                price = thousands * killoPrice;
                result.Logs.Add(string.Format("[千张数]{0}*[{1}千印价]{2}=每色{3}", thousands, part.IsOverSize ? "超规格" : "", killoPrice, price));
            }
            // With four colours, 120 per colour makes 480.
            result.Result = price * colors;
            result.Logs.Add(string.Format("每色{0}*[颜色数]{1}={2}", price, colors, result.Result));
            if (otherColor)
            {
                result.Result += thousands * config.KilloOtherColorPrice;
                result.Logs.Add(string.Format("加金银[千张数]{0}*[千印价]{1}，合计{2}", thousands, config.KilloOtherColorPrice, result.Result));
            }
            // Add mode charges BaseFee on top of the fee; otherwise BaseFee only sets a minimum.
            if (config.IsAddMode)
            {
                result.Result += config.BaseFee;
                result.Logs.Add(string.Format("加开机费{0}，合计{1}", config.BaseFee, result.Result));
            }
            else
            {
                ApplyBaseFee(result, config.BaseFee);
            }
            return result;
        }

        /// <summary>
        /// Plates or films (front + back) × the TempletCalculate price of the part's machine and
        /// the customer (falling back as the print fee does); CustomerPrice when the customer
        /// brings them.
        /// </summary>
        public static CalculateResult CalculateTempletFee(this Templet t, Processing p, Part part)
        {
            CalculateResult result = new CalculateResult();
            string name = EnumUtils.GetName(t.TempletType);
            int machine = part.Machine;
            int customer = p.Customer;
            var bll = BllFactory.GetBll<global::Bll.TempletCalculateBll>();
            TempletCalculate cal = FindRule((m, c) => bll.GetTempletCalculateByTempletTypeMachine(t.TempletType, m, c), ref machine, ref customer);
            if (cal == null)
            {
                result.Errors.Add("没有配置" + name + "费用计算规则");
                return result;
            }
            decimal price = t.IsCustomer ? cal.CustomerPrice : cal.Price;
            // Example: 4 front and 4 back plates at 30 each cost 240.
            int amount = t.ObverseAmount + t.ReverseAmount;
            result.Result = price * amount;
            result.Logs.Add(string.Format("[{0}{1}单价]{2}*[张数]{3}={4}", name, t.IsCustomer ? "(客户提供)" : "", price, amount, result.Result));
            return result;
        }

        /// <summary>
        /// The rule of the machine and the customer, else of customer 0, else of machine 0 too;
        /// machine and customer are left at the pair whose rule was found.
        /// </summary>
        internal static T FindRule<T>(Func<int, int, T> find, ref int machine, ref int customer) where T : class
        {
            // The pairs are tried in the order (machine, customer), (machine, 0), (0, 0); starting
            // from customer 0, only the last two apply, and (0, customer) is never tried. Example:
            // machine 3 and customer 12, with only a (3, 0) rule, returns that rule and leaves
            // machine 3 and customer 0.
            T rule = find(machine, customer);
            if (rule == null && customer > 0) rule = find(machine, customer = 0);
            if (rule == null && machine > 0) rule = find(machine = 0, customer);
            return rule;
        }

        /// <summary>
        /// Started thousands: 2300 sheets count as 3.
        /// </summary>
        internal static int GetThousands(CalculateResult result, int paper)
        {
            // Integer division, then a round-up: 2000 gives 2 with no log, 2300 gives 3 and logs
            // it, and 0 gives 0.
            int thousands = paper / 1000;
            if (paper % 1000 > 0)
            {
                thousands++;
                result.Logs.Add(string.Format("{0}按{1}千张算", paper, thousands));
            }
            return thousands;
        }

        internal static void ApplyBaseFee(CalculateResult result, decimal baseFee)
        {
            // Example: 3 thousands at 50 make 150; with BaseFee 200 the result becomes 200. A
            // result equal to or above BaseFee is kept.
            if (result.Result < baseFee)
            {
                result.Logs.Add(string.Format("{0}小于最低费用{1}，收取最低费用{1}", result.Result, baseFee));
                result.Result = baseFee;
            }
        }

        /// <summary>
        /// Whole yuan, half up, with Config.AutoRoundLessFive; cents otherwise.
        /// </summary>
        static decimal Round(decimal fee)
        {
            // Midpoints round away from zero: 12.5 becomes 13 in whole yuan, and 12.345 becomes
            // 12.35 in cents.
            return Math.Round(fee, Config.AutoRoundLessFive ? 0 : 2, MidpointRounding.AwayFromZero);
        }

        static CalculateResult Run(Func<CalculateResult> calculate)
        {
            try
            {
                // Any exception, including one from rule lookup or XML parsing, becomes a result
                // with fee 0 and its message as the only error.
                return calculate();
            }
            catch (Exception ex)
            {
                return Error(ex.Message);
            }
        }

        static CalculateResult Error(string error)
        {
            CalculateResult r = new CalculateResult();
            r.Errors.Add(error);
            return r;
        }

        static string GetLog(CalculateResult r)
        {
            // Logs come first, then errors, one per line; a result with neither gives an empty
            // string.
            return string.Join(Environment.NewLine, r.Logs.Concat(r.Errors));
        }
    }
}
