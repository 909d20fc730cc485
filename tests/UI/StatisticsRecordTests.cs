/*
 * Checks that the customer statistics record reaches statistics.xml as it changes, by reading the
 * file back after each call instead of inspecting the in-memory object. Opening a function and
 * finishing it are checked as two separate writes.
 */
using System.IO;
using System.Linq;
using Printery.Configuration;
using Printery.UI.Code.Statistics;
using Torravio.Common.Xml;
using Xunit;

namespace Printery.Tests.UI
{
    public class StatisticsRecordTests
    {
        /// <summary>
        /// Deserializes the record from disk each time, so every assertion sees only what was
        /// saved.
        /// </summary>
        static LocalCustomer Saved()
        {
            return XmlSerializeUtils.Load<LocalCustomer>(Path.Combine(Config.AppPath, "statistics.xml"));
        }

        [Fact]
        public void AWindowsUseIsWrittenWhenItOpensAndFinishedWhenItCloses()
        {
            CustomerStatistics.AddFunctionUsage(FunctionIDList.MATERIAL_MANAGE);
            Assert.Equal(FunctionIDList.MATERIAL_MANAGE, Saved().Usages.Last().CurrentFunction.FunctionID);

            // After finishing, the open function is cleared and moved onto the usage's function
            // list with its end time.
            CustomerStatistics.FinishCurrentFunctionUsage();
            Usage usage = Saved().Usages.Last();
            Assert.Null(usage.CurrentFunction);
            FunctionUsage used = usage.Functions.Last();
            Assert.Equal(FunctionIDList.MATERIAL_MANAGE, used.FunctionID);
            Assert.True(used.EndTime >= used.BeginTime);
        }

        [Fact]
        public void CancellingRegistrationSavesTheRecordWithTheCancelFlag()
        {
            // The flag is set on the shared in-memory customer, and then the whole record is saved
            // explicitly.
            CustomerStatistics.Customer.IsCancellRegist = true;
            CustomerStatistics.Save(CustomerStatistics.Customer);

            LocalCustomer saved = Saved();
            Assert.True(saved.IsCancellRegist);
            Assert.Equal(CustomerStatistics.Customer.Customer.GUID, saved.Customer.GUID);
        }
    }
}
