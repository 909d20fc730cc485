/*
 * Seeds five jobs dated March 2003 for a new customer and material, then checks ProcessingBll's
 * day, month and fee statistics and PartBll's material statistics. The cancelled job and the quote
 * count in no sum, and today's finish and delivery figures are compared with a reading taken just
 * before.
 */
using System;
using System.Linq;
using Bll;
using Printery.Model;
using Xunit;
using static Printery.Tests.Orders.Orders;

namespace Printery.Tests.Orders
{
    public class StatisticsTests
    {
        static readonly DateTime Day3 = new DateTime(2003, 3, 3), Day4 = Day3.AddDays(1), Day6 = Day3.AddDays(3);

        /// <summary>Jobs ordered on 4 March 2003 (fees 100 and 50) and 6 March (100); a cancelled job and a quote that count nowhere.</summary>
        static Processing[] Jobs(int customer, int material)
        {
            var bll = Bll<ProcessingBll>();
            Processing Job(DateTime day, decimal fee, decimal bargain, ProcessingType type = ProcessingType.Processing)
            {
                var p = Saved(customer, type, material);
                (p.OrderTime, p.FinalFee, p.BargainFee) = (day.AddHours(23), fee, bargain);
                // Part 2 (Amount 200) is borrowed on the Day4 jobs only.
                p.Parts[1].IsBorrow = day != Day6;
                bll.UpdateProcessing(p);
                return p;
            }
            var jobs = new[] { Job(Day4, 100m, 90m), Job(Day4, 50m, 40m), Job(Day6, 100m, 90m), Job(Day4, 1m, 1m), Job(Day4, 1m, 1m, ProcessingType.Order) };
            bll.CancellProcessing(jobs[3].ProcessingID, 1);
            return jobs;
        }

        [Fact]
        public void DayMonthFeeAndMaterialStatisticsSumTheJobsThatCount()
        {
            var bll = Bll<ProcessingBll>();
            int customer = Comrade(), material = Material();
            var jobs = Jobs(customer, material);

            Assert.Equal(new[] { (Day4, 2, 150m, 130m), (Day6, 1, 100m, 90m) },
                bll.GetProcessingOrderDayStat(Day3, Day6).OrderBy(s => s.Day).Select(s => (s.Day, s.Amount, s.Fee, s.BargainFee)));
            // One row per day, newest first, with zero rows for days without jobs.
            Assert.Equal(new[] { (Day6, 1, 100m), (Day6.AddDays(-1), 0, 0m), (Day4, 2, 150m), (Day3, 0, 0m) },
                bll.GetProcessingDayStat(Day3, Day6).Select(s => (s.Date, s.OrderAmount, s.OrderFee)));
            var months = bll.GetProcessingMonthStat(new DateTime(2003, 2, 20), new DateTime(2003, 3, 10));
            Assert.Equal(new[] { (3, 3, 250m, 220m), (2, 0, 0m, 0m) }, months.Select(s => (s.Date.Month, s.OrderAmount, s.OrderFee, s.BargainFee)));

            var today = bll.GetProcessingDayStat(DateTime.Now);
            bll.SetProcessed(jobs[2].ProcessingID, 1);
            bll.SetDelived(jobs[1].ProcessingID, 1);
            var after = bll.GetProcessingDayStat(DateTime.Now);
            // Processing jobs[2] (fee 100) and delivering jobs[1] (fee 50) both count as finished,
            // 2 jobs and 150; only the delivery counts as consigned.
            Assert.Equal((DateTime.Today, today.FinishAmount + 2, today.FinishFee + 150m, today.ConsignAmount + 1, today.ConsignFee + 50m),
                (after.Date, after.FinishAmount, after.FinishFee, after.ConsignAmount, after.ConsignFee));

            var fee = bll.GetProcessingFeeStat(customer, Day4, Day6).Single();
            // Sums over the three counting jobs: 100 + 50 + 100 = 250, bargain 90 + 40 + 90 = 220.
            Assert.Equal((customer, 250m, 220m), (fee.Customer, fee.FinalFee, fee.BargainFee));
            Assert.Equal(250m, bll.GetCustomerProcessingFeeStat(customer, null, null).FinalFee);
            Assert.Null(bll.GetCustomerProcessingFeeStat(customer, Day6.AddDays(1), null));

            var parts = Bll<PartBll>();
            var stat = parts.GetCustomerMaterialStat(customer, Day3, Day6).Single(s => s.Material == material);
            // Each counting job has parts of 100 and 200: 3 × 300 = 900 in all, 3 × 200 = 600 from
            // the customer's part 2, and 2 × 200 = 400 borrowed on Day4.
            Assert.Equal((customer, 900, 600, 400), (stat.Customer, stat.Amount, stat.CustomerAmount, stat.BorrowAmount));
            Assert.Equal(300, parts.GetCustomerMaterialStat(customer, Day6, null).Single(s => s.Material == material).Amount);
            // The part count takes every job: 5 × 2 = 10, cancelled job and quote included.
            Assert.Equal(10, parts.GetPartCountByMaterial(material));
        }
    }
}
