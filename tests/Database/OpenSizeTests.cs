/*
 * Tests the open size BLL through a size's full life: add, update, default size change, lookups
 * and delete. It also checks that unknown specs and duplicate spec and paper count pairs are
 * refused on both add and update. Each change is confirmed through the DAL as well, so cache and
 * table must agree.
 */
using Bll;
using Dal;
using Printery.Bll;
using Printery.Common.Exceptions;
using Printery.IDal;
using Printery.Model;
using Xunit;

namespace Printery.Tests.Database
{
    public class OpenSizeTests
    {
        [Fact]
        public void OpenSizeIsAddedResizedFoundNamedAndDeleted()
        {
            var bll = BllFactory.GetBll<OpenSizeBll>();
            var o = new OpenSize { Spec = OpenSizeSpec.Normal, Papers = 64, Width = 13, Height = 9 };
            bll.AddOpenSize(o);
            o.Width = 14;
            bll.UpdateOpenSize(o);
            // UpdateDefaultSize sets the width and height to 15 by 10, overriding the width of 14
            // saved just before.
            bll.UpdateDefaultSize(o.OpenSizeID, 15, 10);
            Assert.Equal(o.OpenSizeID, bll.GetOpenSize(OpenSizeSpec.Normal, 64).OpenSizeID);
            Assert.Equal(o.OpenSizeID, bll.FindOpenSize(64).OpenSizeID);
            // The name is built from the paper count and the default size: 64, 15 and 10 give
            // 64开(15cm*10cm).
            Assert.Equal("64开(15cm*10cm)", bll.GetOpenSizeName(o.OpenSizeID));
            Assert.Equal(15, DalFactory.GetDal<OpenSizeDal>().GetOpenSize(o.OpenSizeID).Width);
            bll.DeleteOpenSize(o.OpenSizeID);
            Assert.Null(bll.GetOpenSize(o.OpenSizeID));
            Assert.Null(DalFactory.GetDal<OpenSizeDal>().GetOpenSize(o.OpenSizeID));
        }

        [Fact]
        public void UnknownSpecAndDuplicateSpecAndPapersAreRefused()
        {
            var bll = BllFactory.GetBll<OpenSizeBll>();
            int count = bll.GetAllOpenSize().Count;
            Assert.Throws<BllException>(() => bll.AddOpenSize(new OpenSize { Spec = OpenSizeSpec.Special, Papers = 3 }));
            // The test expects Normal with 8 papers to be refused as a duplicate of an existing
            // row.
            Assert.Throws<BllException>(() => bll.AddOpenSize(new OpenSize { Spec = OpenSizeSpec.Normal, Papers = 8 }));
            var o = new OpenSize { Spec = OpenSizeSpec.Big, Papers = 6, Width = 30, Height = 20 };
            bll.AddOpenSize(o);
            var copy = new OpenSize { OpenSizeID = o.OpenSizeID, Spec = OpenSizeSpec.Big, Papers = 8 };
            // A copy with the same ID that changes papers to 8 is refused, and so is a switch to
            // Special; the stored row still has 6 papers after both attempts.
            Assert.Throws<BllException>(() => bll.UpdateOpenSize(copy));
            copy.Spec = OpenSizeSpec.Special;
            Assert.Throws<BllException>(() => bll.UpdateOpenSize(copy));
            Assert.Equal(6, DalFactory.GetDal<OpenSizeDal>().GetOpenSize(o.OpenSizeID).Papers);
            bll.DeleteOpenSize(o.OpenSizeID);
            // Deleting the added size brings the total back to its starting count.
            Assert.Equal(count, bll.GetAllOpenSize().Count);
        }
    }
}
