/*
 * Runs the quoting path of the UI code, CalculateFee, Load and Save on Processing, against pricing
 * rules the static constructor seeds once: a print fee config, plate and film prices, and a paper
 * at 0.5 per sheet. Customers come with a Discount row or with ratios on the Comrade, and the
 * tests check fees, turning a saved quote into a job, copying a template into a new job, and
 * refusing a part with no open size.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bll;
using Bll.System;
using Printery.Bll;
using Printery.Common.Exceptions;
using Printery.Configuration;
using Printery.Model;
using Printery.UI.Code;
using Printery.UI.Code.Calculate;
using Torravio.Common.Xml;
using Xunit;

namespace Printery.Tests.QuoteJobs
{
    /// <summary>The quoting jobs of ProcessingWindow, run through its fee and save code (machine 1,
    /// 16-sheet open size 2, the default rules added once).</summary>
    public class QuoteJobTests
    {
        static T Bll<T>() where T : class => BllFactory.GetBll<T>();

        static readonly int material;

        static QuoteJobTests()
        {
            // Both calculation caches are initialised before any rule is added.
            Bll<PrintFeeCalculateBll>().InitCache();
            Bll<TempletCalculateBll>().InitCache();
            // Print rule: base fee 50, 30 per thousand press sheets per colour, 40 oversize, 20
            // per thousand for an extra colour such as gold, and a ladder entry of 25 at 1000
            // papers.
            var print = new PrintFeeConfig { BaseFee = 50, KilloPrice = 30, KilloOverSizePrice = 40, KilloOtherColorPrice = 20 };
            print.LadderFee.Add(new PrintLadderFeeConfig { Papers = 1000, Price = 25 });
            Bll<PrintFeeCalculateBll>().AddPrintFeeCalculate(new PrintFeeCalculate { Config = XmlSerializeUtils.Serialize(print) });
            // Plates cost 30, or 10 when the customer brings them; films 8, or 5.
            Bll<TempletCalculateBll>().AddTempletCalculate(new TempletCalculate { TempletType = TempletType.PrintPlate, Price = 30, CustomerPrice = 10 });
            Bll<TempletCalculateBll>().AddTempletCalculate(new TempletCalculate { TempletType = TempletType.Film, Price = 8, CustomerPrice = 5 });
            var m = new Material { Name = "铜版纸" + Guid.NewGuid().ToString("N").Substring(0, 6), Type = MaterialType.Paper, Spec = OpenSizeSpec.Normal, ProcessPrice = 0.5m };
            Bll<MaterialBll>().AddMaterial(m);
            material = m.MaterialID;
        }

        /// <summary>A customer paying 90% for material, 80% for plates, 70% for printing and arts, 60% for post-processes.</summary>
        static int Customer()
        {
            var c = new Comrade { Name = "客户" + Guid.NewGuid().ToString("N").Substring(0, 8), Type = ComradeType.Customer };
            // Discount values are percentages of the full fee.
            Bll<ComradeBll>().AddComrade(c, new Discount { Materials = 90, Templet = 80, Workshop = 70, PostProcess = 60 });
            return c.ComradeID;
        }

        /// <summary>A cover printed 4+1 colours with gold, 5 plates; a single-sided black inner part
        /// with 2 films the customer brings. Print arts and post-processes are left out: their
        /// calculators name WPF controls, which Mono cannot load.</summary>
        static Processing Quote(int customer)
        {
            var p = new Processing { Customer = customer, Name = "画册", Amount = 1000, Type = ProcessingType.Order };
            // JustAmount 100 × 16 gives the cover's 1600 press sheets, while Amount 105 prices the
            // paper.
            var cover = new Part { Name = "封面", Material = material, OpenSize = 2, Machine = 1, PrintMode = PrintMode.FaceBack, JustAmount = 100, Amount = 105, Multiple = 1, IsOtherColor = true };
            cover.PartColor = new PartColor { C = true, M = true, Y = true, K = true };
            cover.BackPartColor = new PartColor { K = true };
            cover.Templets.Add(new Templet { TempletType = TempletType.PrintPlate, ObverseAmount = 4, ReverseAmount = 1 });
            // JustAmount 300 × 16 = 4800 press sheets; Amount 310 × Multiple 2 = 620 sheets of
            // paper.
            var inner = new Part { Name = "内页", Material = material, OpenSize = 2, Machine = 1, PrintMode = PrintMode.Single, JustAmount = 300, Amount = 310, Multiple = 2 };
            inner.PartColor = new PartColor { K = true };
            inner.Templets.Add(new Templet { TempletType = TempletType.Film, ObverseAmount = 2, IsCustomer = true });
            p.Parts.AddRange(new[] { cover, inner });
            // Config.AutoRoundLessFive is static and set before each calculation; with it the
            // cover's 52.5 becomes 53.
            Config.AutoRoundLessFive = true;
            p.CalculateFee();
            return p;
        }

        [Fact]
        public void TwoPartQuoteForADiscountedCustomerOrOneWithRatiosGetsItsMaterialPrintAndPlateFees()
        {
            var p = Quote(Customer());
            Part cover = p.Parts[0], inner = p.Parts[1];
            // 105 sheets × 0.5 = 52.5, rounded; 1600 press sheets = 2 thousands × 30 × 4 colours + gold 2 × 20; back 1 colour
            Assert.Equal((52.5m, 53m, 280m, 60m), (cover.MaterialFee, cover.FinalMaterialFee, cover.FinalPrintFee, cover.BackFinalPrintFee));
            // 5 plates × 30
            Assert.Equal(150m, cover.FinalTempletFee);
            // 620 sheets × 0.5; 4800 sheets = 5 thousands × 30; no back; 2 brought films × 5
            Assert.Equal((310m, 150m, 0m, 10m), (inner.FinalMaterialFee, inner.FinalPrintFee, inner.BackFinalPrintFee, inner.FinalTempletFee));
            Assert.DoesNotContain(true, p.Parts.SelectMany(x => new[] { x.MaterialHasError, x.PrintFeeHasError, x.BackPrintFeeHasError }.Concat(x.Templets.Select(t => t.HasError))));
            Assert.Contains("[千张数]2*[千印价]30=每色60", cover.PrintFeeCalculateLog);
            // Totals: materials 53 + 310 = 363, at 90% 327 (from 326.7); plates 150 + 10 = 160, at
            // 80% 128; printing 280 + 60 + 150 = 490, at 70% 343; 363 + 160 + 490 = 1013 and 327 +
            // 128 + 343 = 798.
            Assert.Equal(new[] { 363m, 327m, 160m, 128m, 490m, 343m, 1013m, 798m },
                new[] { p.MaterialsFee, p.FinalMaterialsFee, p.TempletFee, p.FinalTempletFee, p.PrintFee, p.FinalPrintFee, p.Fee, p.FinalFee });

            // No Discount row: its own material ratio 80%, and for the rest its unset (0) ratio falls to the default setting
            var c = new Comrade { Name = "客户" + Guid.NewGuid().ToString("N").Substring(0, 8), Type = ComradeType.Customer, MaterialFeeRatio = 80 };
            Bll<ComradeBll>().AddComrade(c);
            // The default ratio is a shared setting, so it is 90 only around this quote and is put
            // back to 100 straight after.
            Bll<EnvironmentBll>().SetEnvironmentValue(EnvironmentKeys.DEFAULT_FEE_RATIO, 90);
            p = Quote(c.ComradeID);
            Bll<EnvironmentBll>().SetEnvironmentValue(EnvironmentKeys.DEFAULT_FEE_RATIO, 100);
            Assert.Equal((80d, 90d, 90d, 90d), (p.MaterialsDiscount, p.TempletDiscount, p.PrintDiscount, p.PostProcessDiscount));
            // 363 × 80% = 290.4 gives 290; 160 × 90% = 144; 490 × 90% = 441; together 875.
            Assert.Equal(new[] { 290m, 144m, 441m, 875m }, new[] { p.FinalMaterialsFee, p.FinalTempletFee, p.FinalPrintFee, p.FinalFee });
        }

        [Fact]
        public void QuoteReopenedFromTheCustomersQuotesBecomesAJobSheet()
        {
            int customer = Customer();
            // Saved as an Order, so it shows among the customer's quotes.
            Quote(customer).Save(ProcessingType.Order, false);

            var order = Bll<ProcessingBll>().GetCustomerOrder(customer).Single();
            // Load fills in the parts of the listed quote; its final fee and print discount come
            // back as saved, 798 and 70.
            order.Load();
            Assert.Equal((798m, 70d), (order.FinalFee, order.PrintDiscount));
            var inner = order.Parts.Single(x => x.Name == "内页");
            inner.JustAmount = 400;
            order.CalculateFee();
            // Saving the reloaded quote as Processing converts the same row: the ID is kept, an
            // eight-digit code is given, and it leaves the customer's quotes.
            order.Save(ProcessingType.Processing, false);

            var job = Bll<ProcessingBll>().GetProcessing(order.ProcessingID);
            Assert.Equal(ProcessingType.Processing, job.Type);
            Assert.Matches(@"^\d{8}$", job.ProcessingCode);
            // 6400 sheets = 7 thousands × 30: printing 280 + 60 + 210 at 70%
            Assert.Equal((550m, 385m, 840m), (job.PrintFee, job.FinalPrintFee, job.FinalFee));
            // Part fees are stored before discount: the inner part's print fee is 7 × 30 = 210.
            Assert.Equal(new[] { (100, 280m), (400, 210m) }, Bll<PartBll>().GetPartByProcessing(job.ProcessingID).OrderBy(x => x.PartID).Select(x => (x.JustAmount, x.FinalPrintFee)));
            Assert.Empty(Bll<ProcessingBll>().GetCustomerOrder(customer));
        }

        [Fact]
        public void TemplateOpenedFromTheTemplateListGivesANewJob()
        {
            var p = Quote(Customer());
            p.Save(ProcessingType.Templet, true);

            // A clone of the listed template is loaded and saved as a job; it gets a new ID and
            // its own two parts, while the template stays a template with its parts.
            var copy = (Processing)Bll<ProcessingBll>().GetTempletList().Single(x => x.ProcessingID == p.ProcessingID).Clone();
            copy.Load();
            Assert.Equal(new[] { "封面", "内页" }, copy.Parts.OrderBy(x => x.PartID).Select(x => x.Name));
            copy.Save(ProcessingType.Processing, false);

            Assert.NotEqual(p.ProcessingID, copy.ProcessingID);
            Assert.Equal((ProcessingType.Processing, 798m), (Bll<ProcessingBll>().GetProcessing(copy.ProcessingID).Type, Bll<ProcessingBll>().GetProcessing(copy.ProcessingID).FinalFee));
            Assert.Equal(2, Bll<PartBll>().GetPartByProcessing(copy.ProcessingID).Count);
            Assert.Equal(2, Bll<PartBll>().GetPartByProcessing(p.ProcessingID).Count);
            Assert.Equal(ProcessingType.Templet, Bll<ProcessingBll>().GetProcessing(p.ProcessingID).Type);
        }

        [Fact]
        public void APartWithoutTheOpenSizeItsMaterialNeedsShowsTheRulesMessage()
        {
            var p = new Processing { Type = ProcessingType.Order };
            p.Parts.Add(new Part { Material = material, Multiple = 1 });
            p.CalculateFee();
            Assert.True(p.Parts[0].MaterialHasError);
            Assert.Contains("请选择开度尺寸", p.Parts[0].MaterialCalculateLog);
            // Save fails with the calculation's message and stores nothing, leaving ProcessingID
            // 0.
            Assert.Equal("请选择开度尺寸", Assert.Throws<BllException>(() => p.Save(ProcessingType.Order, false)).Message);
            Assert.Equal(0, p.ProcessingID);
        }
    }
}
