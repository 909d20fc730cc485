using System;
using System.Collections.Generic;
using log4net;
using Printery.Configuration;
using Torravio.Common.IO;
using Torravio.Common.Xml;

namespace Printery.UI.Code.Statistics
{
    /// <summary>
    /// What this machine keeps about its free-edition user: the registration record, whether the
    /// user cancelled registering, and one Usage per run of the program.
    /// </summary>
    public class LocalCustomer
    {
        public bool IsCancellRegist { get; set; }
        public FreeCustomer Customer { get; set; }
        public List<Usage> Usages { get; set; }
    }

    /// <summary>
    /// Keeps the LocalCustomer in statistics.xml in the program's folder. A window's use is a
    /// FunctionUsage of the current run's Usage: started when the window loads, finished when it
    /// closes, and the file is written both times. Statistics never stop a window: failures are
    /// only logged.
    /// </summary>
    public static class CustomerStatistics
    {
        private static readonly ILog log = LogManager.GetLogger("CustomerStatistics");
        private static readonly string file = FileUtils.CombinePath(Config.AppPath, "statistics.xml");
        private static LocalCustomer customer;
        private static Usage usage;

        /// <summary>
        /// Read from the file on first use; a missing or unreadable file gives a new record with a
        /// new machine GUID.
        /// </summary>
        public static LocalCustomer Customer
        {
            get
            {
                if (customer == null)
                {
                    try
                    {
                        customer = XmlSerializeUtils.Load<LocalCustomer>(file);
                    }
                    catch (Exception)
                    {
                        customer = new LocalCustomer { Customer = new FreeCustomer { GUID = Guid.NewGuid().ToString(), SoftVersion = Config.Version }, Usages = new List<Usage>() };
                    }
                }
                return customer;
            }
        }

        public static void AddFunctionUsage(int functionID)
        {
            if (usage == null)
            {
                usage = new Usage { UsageID = Customer.Usages.Count + 1, GUID = Customer.Customer.GUID, Version = Config.Version, BeginTime = DateTime.Now, Functions = new List<FunctionUsage>() };
                Customer.Usages.Add(usage);
            }
            Customer.Customer.LastUseTime = DateTime.Now;
            usage.CurrentFunction = new FunctionUsage { UsageID = usage.UsageID, FunctionID = functionID, BeginTime = DateTime.Now };
            TrySave();
        }

        public static void FinishCurrentFunctionUsage()
        {
            if (usage == null || usage.CurrentFunction == null)
                return;
            usage.CurrentFunction.EndTime = DateTime.Now;
            usage.EndTime = usage.CurrentFunction.EndTime;
            usage.Functions.Add(usage.CurrentFunction);
            usage.CurrentFunction = null;
            TrySave();
        }

        public static void Save(LocalCustomer customer)
        {
            XmlSerializeUtils.Save(customer, file);
        }

        private static void TrySave()
        {
            try
            {
                Save(Customer);
            }
            catch (Exception ex)
            {
                log.Error("保存使用记录失败", ex);
            }
        }
    }
}
