/*
 * Checks templates, which are Processing rows of type Templet, with the static TempletChanged
 * event; a factory's plate jobs paged by date; and adding, updating and deleting single
 * post-processes.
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
    public class TempletTests
    {
        [Fact]
        public void ATemplateIsSavedListedAndDeletedAndEachChangeIsAnnounced()
        {
            var bll = Bll<ProcessingBll>();
            int raised = 0;
            EventHandler count = (s, e) => raised++;
            // The event is static, so the handler is removed in finally to keep it from counting
            // past this test.
            ProcessingBll.TempletChanged += count;
            try
            {
                var t = Saved(Comrade(), ProcessingType.Templet);
                Assert.Equal(1, raised);
                Assert.Contains(t.ProcessingID, bll.GetTempletList().Select(x => x.ProcessingID));
                t.Name = "模板二";
                bll.UpdateProcessing(t);
                Saved(Comrade());
                // Saving the template and then updating it raise the event once each; saving a
                // quote does not.
                Assert.Equal(2, raised);
                bll.DeleteProcessing(t.ProcessingID);
                Assert.Equal(3, raised);
                Assert.DoesNotContain(t.ProcessingID, bll.GetTempletList().Select(x => x.ProcessingID));
            }
            finally { ProcessingBll.TempletChanged -= count; }
        }

        [Fact]
        public void AFactorysPlateJobsArePagedFromItsJobSheetsOnly()
        {
            int customer = Comrade(), factory = Comrade(ComradeType.Factory);
            var job = Saved(customer, ProcessingType.Processing, 0, factory);
            var job2 = Saved(customer, ProcessingType.Processing, 0, factory);
            Saved(customer, ProcessingType.Order, 0, factory);
            // ID of the first part's plate job, which carries the factory.
            int Plate(Processing p) => Parts(p.ProcessingID)[0].Templets[0].TempletID;

            var page = Bll<TempletBll>().GetTempletList(1, 1, factory, DateTime.Today, DateTime.Today);
            // Page 1 of size 1 holds the newer job's plate; RecordCount is 2, the quote's plates
            // not counted.
            Assert.Equal((2, Plate(job2)), (page.RecordCount, page.Single().TempletID));
            Assert.Equal(Plate(job), Bll<TempletBll>().GetTempletList(2, 1, factory, null, null).Single().TempletID);
            // A start bound of tomorrow leaves nothing, as these plates were all saved today.
            Assert.Empty(Bll<TempletBll>().GetTempletList(1, 9, factory, DateTime.Today.AddDays(1), null));
        }

        [Fact]
        public void PostProcessesAreAddedUpdatedAndDeletedOneByOne()
        {
            var bll = Bll<PostProcessBll>();
            var p = Saved(Comrade());
            var post = new PostProcess { Processing = p.ProcessingID, PostProcessType = 2, Fee = 8m, FinalFeeRemark = "含税" };
            bll.AddPostProcess(post);
            post.FinalFee = 6m;
            post.HasError = true;
            bll.UpdatePostProcess(post);
            var back = bll.GetPostProcess(post.PostProcessID);
            Assert.Equal((2, 8m, 6m, "含税", true), (back.PostProcessType, back.Fee, back.FinalFee, back.FinalFeeRemark, back.HasError));
            // Two post-processes from Quote plus the one added.
            Assert.Equal(3, bll.GetPostProcessByProcessing(p.ProcessingID).Count);
            bll.DeletePostProcess(post.PostProcessID);
            Assert.Null(bll.GetPostProcess(post.PostProcessID));
            // Once deleted, the row can be neither deleted nor updated again.
            Assert.Throws<BllException>(() => bll.DeletePostProcess(post.PostProcessID));
            Assert.Throws<BllException>(() => bll.UpdatePostProcess(post));
        }
    }
}
