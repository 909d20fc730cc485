/*
 * Drives ProcessingBll through a job sheet's life using the Orders helpers: a quote becomes a job
 * that is printed, processed and delivered, lists and counts are filtered, and status changes out
 * of turn throw BllException. Each test makes its own customer and filters by it, so rows from
 * other tests do not disturb exact lists. The not-processed and not-delivered counts take no
 * customer, so they are read first and checked as changes from that baseline.
 */
using System;
using System.Linq;
using Bll;
using Printery.Common.Exceptions;
using Printery.Model;
using Xunit;
using static Printery.Tests.Orders.Orders;

namespace Printery.Tests.Orders
{
    public class JobSheetTests
    {
        [Fact]
        public void AQuoteBecomesAJobThatIsPrintedProcessedAndDelivered()
        {
            var bll = Bll<ProcessingBll>();
            int customer = Comrade();
            var quote = Saved(customer);
            var other = Saved(customer);
            // Customer quotes come back newest first: other was saved after quote, so it leads.
            Assert.Equal(new[] { other.ProcessingID, quote.ProcessingID }, bll.GetCustomerOrder(customer).Select(x => x.ProcessingID));
            int notProcessed = bll.GetNotProcessCount(), notDelivered = bll.GetNotDelivedCount();

            // Conversion keeps the quote's ProcessingID, which the reads below rely on; the job
            // gets an eight-digit code, Created status and its two parts, and adds one to the
            // not-processed count.
            bll.OrderToProcessing(quote);
            var job = bll.GetProcessing(quote.ProcessingID);
            Assert.Equal((ProcessingType.Processing, ProcessingStatus.Created), (job.Type, job.Status));
            Assert.Matches(@"^\d{8}$", job.ProcessingCode);
            Assert.Equal(2, Parts(job.ProcessingID).Length);
            Assert.Equal(notProcessed + 1, bll.GetNotProcessCount());
            bll.SetPrinted(job.ProcessingID);
            Assert.True(bll.GetProcessing(job.ProcessingID).IsPrinted);
            // Processing moves the job from the not-processed count to the not-delivered count, so
            // the first returns to its baseline and the second rises by one.
            bll.SetProcessed(job.ProcessingID, 1);
            Assert.Equal((notProcessed, notDelivered + 1), (bll.GetNotProcessCount(), bll.GetNotDelivedCount()));
            bll.SetDelived(job.ProcessingID, 1);
            Assert.Equal(ProcessingStatus.Delived, bll.GetProcessing(job.ProcessingID).Status);
            Assert.Equal(notDelivered, bll.GetNotDelivedCount());

            var cancelled = Saved(customer, ProcessingType.Processing);
            // A job saved directly as Processing can be cancelled; neither it nor the converted
            // quote is a quote any more, so only other remains among the customer's quotes.
            bll.CancellProcessing(cancelled.ProcessingID, 1);
            Assert.Equal(ProcessingStatus.Cancelled, bll.GetProcessing(cancelled.ProcessingID).Status);
            Assert.Equal(new[] { other.ProcessingID }, bll.GetCustomerOrder(customer).Select(x => x.ProcessingID));
        }

        [Fact]
        public void ListsFilterByTypeStatusCustomerPrintedNameKeywordAndTime()
        {
            var bll = Bll<ProcessingBll>();
            int customer = Comrade();
            var created = Saved(customer, ProcessingType.Processing);
            var done = Saved(customer, ProcessingType.Processing);
            bll.SetProcessed(done.ProcessingID, 1);
            bll.SetPrinted(done.ProcessingID);
            var late = Saved(customer, ProcessingType.Processing);
            late.OrderTime = DateTime.Today.AddDays(-3);
            late.ConsignTime = DateTime.Today.AddDays(2);
            late.Remark = "加急";
            bll.UpdateProcessing(late);
            Saved(customer);
            ProcessingType job = ProcessingType.Processing;

            // Lists come newest first; status Created leaves out done, the keyword is found in the
            // name Quote gives every job, and the quote saved last is left out by the job type.
            Assert.Equal(new[] { late.ProcessingID, created.ProcessingID }, bll.GetProcessingList(job, ProcessingStatus.Created, customer, null, false, "画").Select(x => x.ProcessingID));
            // Status acts as flags: Created combined with Processed matches all three jobs.
            Assert.Equal(new[] { late.ProcessingID, done.ProcessingID, created.ProcessingID }, bll.GetProcessingList(job, ProcessingStatus.Created | ProcessingStatus.Processed, customer, null, null, null).Select(x => x.ProcessingID));
            Assert.Equal(new[] { done.ProcessingID }, bll.GetProcessingList(null, null, customer, true, null, null).Select(x => x.ProcessingID));
            // The fifth filter set to true matches none of these jobs, while false in the count
            // below matches all three.
            Assert.Empty(bll.GetProcessingList(job, null, customer, null, true, null));
            Assert.Equal(3, bll.GetProcessingCount(job, null, customer, null, false));
            Assert.Equal(1, bll.GetProcessingCount(null, ProcessingStatus.Processed, customer, true, null));

            // Page 1 of size 2: RecordCount holds all three matches, the page only the two newest.
            var page = bll.GetProcessingList(1, 2, job, null, customer, null, null, null, null, null, null, null);
            Assert.Equal(3, page.RecordCount);
            Assert.Equal(new[] { late.ProcessingID, done.ProcessingID }, page.Select(x => x.ProcessingID));
            // Bounds falling on today in the ninth and tenth places keep the two jobs saved today
            // and drop late, whose order time was moved three days back.
            Assert.Equal(new[] { done.ProcessingID, created.ProcessingID }, bll.GetProcessingList(1, 9, job, null, customer, null, null, null, DateTime.Now, DateTime.Today, null, null).Select(x => x.ProcessingID));
            // The keyword matches late's remark, and both date pairs are pinned to the single days
            // set on late.
            Assert.Equal(new[] { late.ProcessingID }, bll.GetProcessingList(1, 9, null, null, customer, null, null, "加急", DateTime.Today.AddDays(-3), DateTime.Today.AddDays(-3), DateTime.Today.AddDays(2), DateTime.Today.AddDays(2)).Select(x => x.ProcessingID));
            Assert.Empty(bll.GetProcessingList(1, 9, null, null, customer, null, null, null, null, null, null, DateTime.Today.AddDays(1)));
            Assert.Equal(new[] { late.ProcessingID, done.ProcessingID, created.ProcessingID }, bll.GetProcessingListForStat(customer, DateTime.Today.AddDays(-3), DateTime.Today).Select(x => x.ProcessingID));
        }

        [Fact]
        public void StatusChangesAreRefusedOutOfTurn()
        {
            var bll = Bll<ProcessingBll>();
            int customer = Comrade();
            var quote = Saved(customer);
            // A quote cannot be processed, delivered or cancelled; it has to become a job first.
            Assert.Throws<BllException>(() => bll.SetProcessed(quote.ProcessingID, 1));
            Assert.Throws<BllException>(() => bll.SetDelived(quote.ProcessingID, 1));
            Assert.Throws<BllException>(() => bll.CancellProcessing(quote.ProcessingID, 1));
            var job = Saved(customer, ProcessingType.Processing);
            Assert.Throws<BllException>(() => bll.OrderToProcessing(job));
            bll.SetProcessed(job.ProcessingID, 1);
            // Processing happens once: a processed job cannot be processed again or cancelled, but
            // can still be delivered.
            Assert.Throws<BllException>(() => bll.SetProcessed(job.ProcessingID, 1));
            Assert.Throws<BllException>(() => bll.CancellProcessing(job.ProcessingID, 1));
            bll.SetDelived(job.ProcessingID, 1);
            Assert.Throws<BllException>(() => bll.SetDelived(job.ProcessingID, 1));
            var cancelled = Saved(customer, ProcessingType.Processing);
            bll.CancellProcessing(cancelled.ProcessingID, 1);
            // A cancelled job refuses every further change, update included, yet can still be
            // deleted.
            Assert.Throws<BllException>(() => bll.CancellProcessing(cancelled.ProcessingID, 1));
            Assert.Throws<BllException>(() => bll.SetProcessed(cancelled.ProcessingID, 1));
            Assert.Throws<BllException>(() => bll.SetDelived(cancelled.ProcessingID, 1));
            Assert.Throws<BllException>(() => bll.UpdateProcessing(cancelled));
            bll.DeleteProcessing(cancelled.ProcessingID);
        }
    }
}
