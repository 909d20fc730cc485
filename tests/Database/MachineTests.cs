/*
 * Exercises the print machine BLL against the database and reads the seeded lookup rows. The first
 * test drives add, update and delete through the BLL and its cache, checking each step against a
 * direct DAL read, so cache and table must agree. The second test checks names by seeded ID and
 * requires every seeded calculator name to resolve to a type in the UI assembly.
 */
using System;
using Bll;
using Dal;
using Printery.Bll;
using Printery.IDal;
using Printery.Model;
using Xunit;

namespace Printery.Tests.Database
{
    public class MachineTests
    {
        [Fact]
        public void PrintMachineIsAddedUpdatedAndDeleted()
        {
            var bll = BllFactory.GetBll<PrintMachineBll>();
            bll.InitCache();
            var pm = new PrintMachine { Name = "对开机", BuyDate = new DateTime(2010, 5, 1), Describe = "海德堡" };
            bll.AddPrintMachine(pm);
            pm.Name = "对开机2";
            // Clearing the date checks that the update writes a null back, not just changed
            // values.
            pm.BuyDate = null;
            bll.UpdatePrintMachine(pm);
            // Reading through the DAL skips the BLL cache, so this shows that the update,
            // including the cleared BuyDate, reached the table.
            PrintMachine got = DalFactory.GetDal<PrintMachineDal>().GetPrintMachine(pm.PrintMachineID);
            Assert.Equal(new object[] { "对开机2", null, "海德堡" }, new object[] { got.Name, got.BuyDate, got.Describe });
            // The cache hands back the very object that was added and updated, not a copy.
            Assert.Same(pm, bll.GetPrintMachine(pm.PrintMachineID));
            bll.DeletePrintMachine(pm.PrintMachineID);
            Assert.Null(bll.GetPrintMachine(pm.PrintMachineID));
            Assert.Null(DalFactory.GetDal<PrintMachineDal>().GetPrintMachine(pm.PrintMachineID));
        }

        [Fact]
        public void LookupsReadTheSeededRows()
        {
            Assert.Equal("烫金", BllFactory.GetBll<PrintArtsBll>().GetArtsName(1));
            // each seeded Calculator names a calculator class of the program (not created here: Mono has no WPF)
            var ui = typeof(Printery.UI.Code.Calculate.Calculator).Assembly;
            // Assembly.GetType returns null for a name it cannot find, so each Calculator column
            // must hold a full type name from that assembly.
            Assert.All(BllFactory.GetBll<PrintArtsBll>().GetAllPrintArts(), a => Assert.NotNull(ui.GetType(a.Calculator)));
            Assert.All(BllFactory.GetBll<PostProcessTypeBll>().GetAllPostProcessType(), t => Assert.NotNull(ui.GetType(t.Calculator)));
            Assert.All(BllFactory.GetBll<PrintArtsBll>().GetPrintArtsList(true), a => Assert.True(a.IsDouble));
            Assert.Equal(2, BllFactory.GetBll<PrintArtsBll>().GetPrintArts(1).Group);
            Assert.Equal("烫印", BllFactory.GetBll<PrintArtsGroupBll>().GetArtGroupName(2));
            Assert.Equal("折页", BllFactory.GetBll<PostProcessTypeBll>().GetTypeName(1));
            Assert.Equal("装订", BllFactory.GetBll<PostProcessGroupBll>().GetPostProcessGroupName(1));
            Assert.Equal("文件", BllFactory.GetBll<ManuscriptBll>().GetManuscriptName(1));
            // An ID with no row gives an empty name rather than null or an exception.
            Assert.Equal("", BllFactory.GetBll<ManuscriptBll>().GetManuscriptName(99));
            Assert.True(BllFactory.GetBll<ManuscriptBll>().GetAllManuscript().Count >= 4);
        }
    }
}
