/*
 * Covers partners (Comrade) and their discounts: adding a customer with a first discount, updating
 * and searching it, deleting it with its discounts, and how the latest discount becomes the
 * customer's. The last test runs a delete inside a TransactionScope that is never completed. Both
 * the partner and discount deletes join that ambient transaction and roll back together.
 */
using System;
using Bll;
using Printery.Bll;
using Printery.Common.Exceptions;
using Printery.Model;
using Torravio.Common.Data.Transaction;
using Xunit;

namespace Printery.Tests.Database
{
    public class PartnerTests
    {
        /// <summary>
        /// Creates a customer and its first discount in one AddComrade call; Materials is the only
        /// discount field the tests read back.
        /// </summary>
        static Comrade AddCustomer(string name, int materials)
        {
            var c = new Comrade { Name = name, Type = ComradeType.Customer, OtherLink = "QQ" + name, FeeRatio = 90 };
            BllFactory.GetBll<ComradeBll>().AddComrade(c, new Discount { Materials = materials });
            return c;
        }

        [Fact]
        public void PartnerIsAddedWithADiscountFoundUpdatedAndDeleted()
        {
            var bll = BllFactory.GetBll<ComradeBll>();
            string name = Guid.NewGuid().ToString("N");
            Comrade c = AddCustomer(name, 95);
            Assert.Equal(95, BllFactory.GetBll<DiscountBll>().GetDiscountByCustomer(c.ComradeID).Materials);
            c.Tel = "123";
            bll.UpdateComrade(c);
            Assert.Equal("123", bll.GetComrade(c.ComradeID).Tel);
            bll.UpdateComrade(c, new Discount { Materials = 85 });
            // Updating with a discount leaves a single discount, now 85, instead of adding a
            // second one.
            Assert.Equal(85, Assert.Single(BllFactory.GetBll<DiscountBll>().GetDiscountList(c.ComradeID)).Materials);
            Assert.Single(bll.GetComradeByName(name, ComradeType.Customer));
            Assert.Empty(bll.GetComradeByName(name, ComradeType.Supplier));
            // The search text matches OtherLink, and the type flags are combined with |, so a
            // customer is found when Customer is one of the flags.
            var page = bll.GetComradeList(1, 10, "QQ" + name, ComradeType.Customer | ComradeType.Factory);
            Assert.Equal(1, page.RecordCount);
            Assert.Equal(c.ComradeID, page[0].ComradeID);
            Assert.Empty(bll.GetComradeList(1, 10, name, ComradeType.Supplier));
            Assert.Single(bll.GetComradeList(1, name, ComradeType.Customer));
            Assert.Contains(bll.GetComradeList(ComradeType.Customer), x => x.ComradeID == c.ComradeID);
            bll.DeleteComrade(c.ComradeID);
            Assert.Null(bll.GetComrade(c.ComradeID));
            // Deleting the partner also removes its discounts.
            Assert.Null(BllFactory.GetBll<DiscountBll>().GetDiscountByCustomer(c.ComradeID));
        }

        [Fact]
        public void DiscountsAreUpdatedDeletedAndTheLatestIsTheCustomers()
        {
            var bll = BllFactory.GetBll<DiscountBll>();
            Comrade c = AddCustomer(Guid.NewGuid().ToString("N"), 90);
            var d = new Discount { Customer = c.ComradeID, Templet = 80 };
            bll.AddDiscount(d);
            // GetDiscountByCustomer returns the latest discount, so the added 80 takes over from
            // the one created by AddCustomer.
            Assert.Equal(80, bll.GetDiscountByCustomer(c.ComradeID).Templet);
            d.Templet = 70;
            bll.UpdateDiscount(d);
            Discount got = bll.GetDiscount(d.DiscountID);
            Assert.Equal(70, got.Templet);
            Assert.Null(got.Workshop);
            // Updating keeps the original OperateTime and leaves the unset Workshop null.
            Assert.Equal(d.OperateTime, got.OperateTime);
            Assert.Equal(2, bll.GetDiscountList(c.ComradeID).Count);
            bll.DeleteDiscount(d.DiscountID);
            // Once the newer discount is gone, the first one, with Materials 90, is the latest
            // again.
            Assert.Equal(90, bll.GetDiscountByCustomer(c.ComradeID).Materials);
            // Deleting an ID that no longer exists throws BllException.
            Assert.Throws<BllException>(() => bll.DeleteDiscount(d.DiscountID));
        }

        [Fact]
        public void PartnerAndItsDiscountsAreDeletedInOneTransaction()
        {
            Comrade c = AddCustomer(Guid.NewGuid().ToString("N"), 90);
            using (new TransactionScope())
            {
                BllFactory.GetBll<ComradeBll>().DeleteComrade(c.ComradeID);
            }
            // The scope is disposed without Complete, so the delete is rolled back and both rows
            // remain.
            Assert.NotNull(BllFactory.GetBll<ComradeBll>().GetComrade(c.ComradeID));
            Assert.NotNull(BllFactory.GetBll<DiscountBll>().GetDiscountByCustomer(c.ComradeID));
        }
    }
}
