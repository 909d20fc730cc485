/*
 * Checks how ProcessingBll stores a Processing with its children: a saved job reads back field by
 * field, job codes count up and add-ins take their parent's code, bad adds are refused, an update
 * applies the difference in parts and post-processes, delete removes every child row, and
 * processed or delivered jobs are locked.
 */
using System.Linq;
using Bll;
using Printery.Common.Exceptions;
using Printery.Model;
using Xunit;
using static Printery.Tests.Orders.Orders;

namespace Printery.Tests.Orders
{
    public class QuoteTests
    {
        [Fact]
        public void SavedQuoteReadsBackWithItsPartsAndPostProcesses()
        {
            var p = Saved(Comrade(), ProcessingType.Processing);

            var back = Bll<ProcessingBll>().GetProcessing(p.ProcessingID);
            // The code compared is the one AddProcessing wrote onto p.
            Assert.Equal((p.ProcessingCode, "画册", 1000, 100m, ProcessingStatus.Created), (back.ProcessingCode, back.Name, back.Amount, back.FinalFee, back.Status));
            Assert.Matches(@"^\d{8}$", back.ProcessingCode);
            var parts = Parts(p.ProcessingID);
            Assert.Equal(new[] { "部件1", "部件2" }, parts.Select(x => x.Name));
            Assert.Equal(new[] { 100, 200 }, parts.Select(x => x.Amount));
            Assert.Equal(new[] { 2, 4 }, parts[1].Manuscripts);
            Assert.True(parts[1].IsCustomerMaterial && parts[1].IsBorrow && !parts[0].IsBorrow);
            // Quote never sets IsBack, yet the front colour reads back false and the back colour
            // true, so the store records which side each row belongs to.
            Assert.True(parts[0].PartColor.C && !parts[0].PartColor.IsBack && parts[0].BackPartColor.IsBack);
            Assert.Equal("专金2", parts[1].BackPartColor.Special);
            var art = parts[1].PrintArts.Single();
            Assert.Equal((2, 20m, true, "<d/>", false), (art.Art, art.Fee, art.HasError, art.Data, art.IsBack));
            Assert.Equal(3, parts[1].BackPrintArts.Single().Art);
            var t = parts[1].Templets.Single();
            // The template's Processing field, also unset by Quote, reads back as the parent's ID;
            // part 2's template has 4 × 2 = 8 films.
            Assert.Equal((TempletType.Film, 8, true, p.ProcessingID), (t.TempletType, t.ObverseAmount, t.IsCustomer, t.Processing));
            var posts = Bll<PostProcessBll>().GetPostProcessByProcessing(p.ProcessingID).OrderBy(x => x.PostProcessID).ToArray();
            Assert.Equal(new[] { (1, 5m, false), (2, 0m, true) }, posts.Select(x => (x.PostProcessType, x.Fee, x.HasError)));
        }

        [Fact]
        public void JobCodesCountOnAndAddinsTakeTheParentsCodeWithALetter()
        {
            int customer = Comrade();
            var first = Saved(customer, ProcessingType.Processing);
            var next = Saved(customer, ProcessingType.Processing);
            // Two job saves in a row take consecutive numbers in eight-digit form, for example
            // 00000041 then 00000042.
            Assert.Equal((int.Parse(first.ProcessingCode) + 1).ToString("D8"), next.ProcessingCode);

            var a = Quote(customer, ProcessingType.Processing);
            a.AddinTo = next.ProcessingID;
            // An add-in names its parent by AddinTo; the first gets the parent's code plus -A, the
            // second -B, and the parent's Addin counter reaches 2.
            Bll<ProcessingBll>().AddProcessing(a);
            var b = Quote(customer, ProcessingType.Processing);
            b.AddinTo = next.ProcessingID;
            Bll<ProcessingBll>().AddProcessing(b);
            Assert.Equal(new[] { next.ProcessingCode + "-A", next.ProcessingCode + "-B" }, new[] { a.ProcessingCode, b.ProcessingCode });
            Assert.Equal(2, Bll<ProcessingBll>().GetProcessing(next.ProcessingID).Addin);
            Assert.Equal(new[] { a.ProcessingID, b.ProcessingID }, Bll<ProcessingBll>().GetAddin(next.ProcessingID).Select(x => x.ProcessingID));
            // add-ins do not move the job numbers on; quotes get no number
            Assert.Equal((int.Parse(next.ProcessingCode) + 1).ToString("D8"), Saved(customer, ProcessingType.Processing).ProcessingCode);
            Assert.Equal("", Saved(customer).ProcessingCode);
        }

        [Fact]
        public void AddIsRefusedForAMissingParentOrAPlateCountWithoutType()
        {
            var orphan = Quote(Comrade(), ProcessingType.Processing);
            // AddinTo set to int.MaxValue names a parent that is not found, so the add is refused.
            orphan.AddinTo = int.MaxValue;
            Assert.Throws<BllException>(() => Bll<ProcessingBll>().AddProcessing(orphan));
            var noPS = Quote(Comrade());
            noPS.PSAmount = 2;
            Assert.Throws<BllException>(() => Bll<ProcessingBll>().AddProcessing(noPS));
        }

        [Fact]
        public void UpdateAppliesThePartsAndPostProcessesDiffAndDeleteRemovesAll()
        {
            var bll = Bll<ProcessingBll>();
            var p = Saved(Comrade());
            p.Name = "新画册";
            // Parts and post-processes are reloaded so they carry their IDs: UpdateProcessing
            // matches them against the stored rows, updating those kept, deleting those removed
            // and inserting those with no ID, such as the fresh part from Quote(0).
            p.Parts = Parts(p.ProcessingID).ToList();
            p.Parts[0].Name = "封面";
            p.Parts[0].PrintArts.Clear();
            p.Parts[0].Templets[0].ObverseAmount = 9;
            p.Parts.RemoveAt(1);
            p.Parts.Add(Quote(0).Parts[0]);
            p.PostProcesses = Bll<PostProcessBll>().GetPostProcessByProcessing(p.ProcessingID);
            p.PostProcesses[0].Fee = 7m;
            p.PostProcesses.RemoveAt(1);
            p.PostProcesses.Add(new PostProcess { PostProcessType = 2, Fee = 3m });
            bll.UpdateProcessing(p);

            Assert.Equal("新画册", bll.GetProcessing(p.ProcessingID).Name);
            var parts = Parts(p.ProcessingID);
            // Ordered by PartID: the edited part kept its row, and the inserted copy of part 1 was
            // added after it.
            Assert.Equal(new[] { "封面", "部件1" }, parts.Select(x => x.Name));
            Assert.Empty(parts[0].PrintArts);
            Assert.Equal(9, parts[0].Templets.Single().ObverseAmount);
            Assert.Single(parts[1].PrintArts);
            Assert.Equal(new[] { 7m, 3m }, Bll<PostProcessBll>().GetPostProcessByProcessing(p.ProcessingID).OrderBy(x => x.PostProcessID).Select(x => x.Fee));
            // Two templates remain, the edited one with 9 films and the new part's; the removed
            // part's template went with it.
            Assert.Equal(2, Bll<TempletBll>().GetTempletByProcessing(p.ProcessingID).Count);

            bll.DeleteProcessing(p.ProcessingID);
            Assert.Null(bll.GetProcessing(p.ProcessingID));
            Assert.Empty(Parts(p.ProcessingID));
            Assert.Empty(Bll<TempletBll>().GetTempletByProcessing(p.ProcessingID));
            Assert.Empty(Bll<PostProcessBll>().GetPostProcessByProcessing(p.ProcessingID));
            // parts was read before the delete, so its child IDs check that arts and colours were
            // removed too.
            Assert.Null(Bll<PartArtBll>().GetPartArt(parts[1].PrintArts[0].PartArtID));
            Assert.Null(Bll<PartColorBll>().GetPartColor(parts[1].PartColor.PartColorID));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void AProcessedOrDeliveredJobCannotBeChangedOrDeleted(bool delivered)
        {
            var bll = Bll<ProcessingBll>();
            var p = Saved(Comrade(), ProcessingType.Processing);
            // Delivery is accepted straight from Created; either state locks the job, and the
            // failed update leaves the stored name unchanged.
            if (delivered) bll.SetDelived(p.ProcessingID, 1); else bll.SetProcessed(p.ProcessingID, 1);
            p.Name = "改";
            Assert.Throws<BllException>(() => bll.UpdateProcessing(p));
            Assert.Throws<BllException>(() => bll.DeleteProcessing(p.ProcessingID));
            Assert.Equal("画册", bll.GetProcessing(p.ProcessingID).Name);
        }
    }
}
