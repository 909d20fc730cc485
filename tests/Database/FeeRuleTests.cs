/*
 * Database tests for fee rules. Each test uses its own machine number so the tests do not collide.
 * Most load the Bll cache first and then add, update and delete rules. Each test checks the Bll
 * lookups and, in most cases, also reads the rows back through the Dal.
 */
using System.Collections.Generic;
using System.Linq;
using Bll;
using Dal;
using Printery.Bll;
using Printery.IDal;
using Printery.Model;
using Xunit;

namespace Printery.Tests.Database
{
    /// <summary>Rules are keyed by machine and customer; 0 is the default the calculators fall back to.
    /// The cached Blls are loaded first, as the program loads them at login or by reading before it saves.</summary>
    public class FeeRuleTests
    {
        [Fact]
        public void PrintFeeRuleIsFoundForTheCustomerOrFallsBackToCustomer0()
        {
            var bll = BllFactory.GetBll<PrintFeeCalculateBll>();
            bll.InitCache();
            // A rule without a customer is stored under customer 0, the default.
            var def = new PrintFeeCalculate { PrintMachine = 9001, Config = "<默认/>" };
            var own = new PrintFeeCalculate { PrintMachine = 9001, Customer = 7, Config = "<a/>" };
            bll.AddPrintFeeCalculate(def);
            bll.AddPrintFeeCalculate(own);
            // Changes the config after the add, so the update must overwrite the stored row.
            own.Config = "<b/>";
            bll.UpdatePrintFeeCalculate(own);
            Assert.Equal("<b/>", bll.GetPrintFeeCalculateByMachine(9001, 7).Config);
            // A customer with no rule of its own gets null from this lookup; the fallback to
            // customer 0 is left to the calculators.
            Assert.Null(bll.GetPrintFeeCalculateByMachine(9001, 8));
            Assert.Equal("<默认/>", bll.GetPrintFeeCalculateByMachine(9001, 0).Config);
            // Reading through the Dal confirms that the update reached the database, not only the
            // cache.
            Assert.Equal("<b/>", DalFactory.GetDal<PrintFeeCalculateDal>().GetPrintFeeCalculate(own.PrintFeeCalculateID).Config);
            bll.DeletePrintFeeCalculate(own.PrintFeeCalculateID);
            // After the delete, customer 7 no longer finds a rule.
            Assert.Null(bll.GetPrintFeeCalculateByMachine(9001, 7));
        }

        [Fact]
        public void TempletRulesOfAMachineFollowTheGivenList()
        {
            var bll = BllFactory.GetBll<TempletCalculateBll>();
            bll.InitCache();
            // film is saved first so that the list update below has an existing row to match.
            var film = new TempletCalculate { PrintMachine = 9002, TempletType = TempletType.Film, Price = 10 };
            bll.AddTempletCalculate(film);
            var film2 = new TempletCalculate { PrintMachine = 9002, TempletType = TempletType.Film, Price = 12, CustomerPrice = 2 };
            var plate = new TempletCalculate { PrintMachine = 9002, TempletType = TempletType.PrintPlate, Price = 30 };
            // film2 has the same machine and type as film, so the update is expected to reuse
            // film's row, and plate is new.
            bll.UpdateMachineCalculate(9002, new List<TempletCalculate> { film2, plate });
            // The new object takes over film's ID, so the row was updated, not inserted.
            Assert.Equal(film.TempletCalculateID, film2.TempletCalculateID);
            // No rule exists for customer 7, and this lookup does not fall back to customer 0.
            Assert.Null(bll.GetTempletCalculateByTempletTypeMachine(TempletType.Film, 9002, 7));
            Assert.Equal(2m, bll.GetTempletCalculateByTempletTypeMachine(TempletType.Film, 9002, 0).CustomerPrice);
            Assert.Equal(12m, DalFactory.GetDal<TempletCalculateDal>().GetTempletCalculate(film.TempletCalculateID).Price);
            // film is missing from this list, so its row must be removed and only plate's row is
            // left.
            bll.UpdateMachineCalculate(9002, new List<TempletCalculate> { plate });
            Assert.Equal(new[] { plate.TempletCalculateID }, DalFactory.GetDal<TempletCalculateDal>().GetTempletCalculateByMachine(9002).Select(t => t.TempletCalculateID));
            bll.DeleteTempletCalculate(plate.TempletCalculateID);
            // After the last delete, the cache lists no rules for this machine.
            Assert.Empty(bll.GetTempletCalculateByMachine(9002));
        }

        [Fact]
        public void PrintArtsRulesOfAMachineFollowTheGivenList()
        {
            var bll = BllFactory.GetBll<PrintArtsCalculateBll>();
            bll.InitCache();
            var a = new PrintArtsCalculate { PrintMachine = 9003, PrintArts = 1, Config = "<a/>" };
            bll.AddPrintArtsCalculate(a);
            var a2 = new PrintArtsCalculate { PrintMachine = 9003, PrintArts = 1, Config = "<a2/>" };
            var b = new PrintArtsCalculate { PrintMachine = 9003, PrintArts = 2, Customer = 7, Config = "<b/>" };
            // a2 matches a by art and machine, and b is new with customer 7.
            bll.UpdateMachineCalculate(9003, new List<PrintArtsCalculate> { a2, b });
            Assert.Equal("<a2/>", bll.GetPrintArtsCalculateByPrintArtsMachine(1, 9003, 0).Config);
            Assert.Equal("<b/>", bll.GetPrintArtsCalculateByPrintArtsMachine(2, 9003, 7).Config);
            // a's ID now holds a2's config, so the row was updated in place.
            Assert.Equal("<a2/>", DalFactory.GetDal<PrintArtsCalculateDal>().GetPrintArtsCalculate(a.PrintArtsCalculateID).Config);
            // Dropping a2 from the list removes a's row, so only b is left to delete.
            bll.UpdateMachineCalculate(9003, new List<PrintArtsCalculate> { b });
            bll.DeletePrintArtsCalculate(b.PrintArtsCalculateID);
            Assert.Empty(DalFactory.GetDal<PrintArtsCalculateDal>().GetPrintArtsCalculateByMachine(9003));
        }

        [Fact]
        public void PostProcessRulesOfAMachineFollowTheGivenList()
        {
            var bll = BllFactory.GetBll<PostProcessCalculateBll>();
            bll.InitCache();
            var a = new PostProcessCalculate { PrintMachine = 9004, PostProcessType = 1, Config = "<a/>" };
            bll.AddPostProcessCalculate(a);
            var a2 = new PostProcessCalculate { PrintMachine = 9004, PostProcessType = 1, Config = "<a2/>" };
            var b = new PostProcessCalculate { PrintMachine = 9004, PostProcessType = 2, Customer = 7, Config = "<b/>" };
            // a2 matches a by process type and machine, and b is new with customer 7.
            bll.UpdateMachineCalculate(9004, new List<PostProcessCalculate> { a2, b });
            Assert.Equal("<a2/>", bll.GetPostProcessCalculateByTypeMachine(1, 9004, 0).Config);
            Assert.Equal("<b/>", bll.GetPostProcessCalculateByTypeMachine(2, 9004, 7).Config);
            // a's row now holds a2's config, so the row was updated in place.
            Assert.Equal("<a2/>", DalFactory.GetDal<PostProcessCalculateDal>().GetPostProcessCalculate(a.PostProcessCalculateID).Config);
            // Dropping a2 from the list removes a's row, so only b is left to delete.
            bll.UpdateMachineCalculate(9004, new List<PostProcessCalculate> { b });
            bll.DeletePostProcessCalculate(b.PostProcessCalculateID);
            Assert.Empty(DalFactory.GetDal<PostProcessCalculateDal>().GetPostProcessCalculateByMachine(9004));
        }

        [Fact]
        public void PrintModeRulesOfAMachineFollowTheGivenList()
        {
            // This test calls no InitCache, and its lookups take no customer.
            var bll = BllFactory.GetBll<PrintModeCalculateBll>();
            var a = new PrintModeCalculate { PrintMachine = 9005, PrintMode = 1, Expression = "a" };
            bll.AddPrintModeCalculate(a);
            var a2 = new PrintModeCalculate { PrintMachine = 9005, PrintMode = 1, Expression = "a2" };
            var b = new PrintModeCalculate { PrintMachine = 9005, PrintMode = 2, Expression = "b" };
            bll.UpdateMachineCalculate(9005, new List<PrintModeCalculate> { a2, b });
            Assert.Equal("a2", bll.GetPrintModeCalculateByPrintModeMachine(1, 9005).Expression);
            // b's ID is filled in by the list update, so b can be read back by that ID.
            Assert.Equal("b", bll.GetPrintModeCalculate(b.PrintModeCalculateID).Expression);
            bll.UpdateMachineCalculate(9005, new List<PrintModeCalculate> { b });
            // Leaving a2 out of the list deletes a's row, and the lookup by its ID returns null.
            Assert.Null(bll.GetPrintModeCalculate(a.PrintModeCalculateID));
            bll.DeletePrintModeCalculate(b.PrintModeCalculateID);
            Assert.Empty(bll.GetPrintModeCalculateByMachine(9005));
        }
    }
}
