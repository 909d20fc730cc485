/*
 * Keeps print-art cost formulas in a static list that is loaded once from the data layer. Every
 * add, delete and update is written to storage first and then mirrored into that list. Lookups
 * read only the cached list, so they see changes made through this class but not rows changed by
 * other means after the first load. UpdateMachineCalculate turns a machine's full set of formulas
 * into the needed delete, update and add calls by matching on PrintArts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Printery.Bll;
using Printery.Model;
using Printery.IDal;
using Printery.Common.Exceptions;

namespace Bll
{
    public class PrintArtsCalculateBll : BaseBll
    {
        private static List<PrintArtsCalculate> cache = null;

        private Dal.PrintArtsCalculateDal aCalculateDal = DalFactory.GetDal<Dal.PrintArtsCalculateDal>();

        public void InitCache()
        {
            GetPrintArtsCalculateCache();
        }

        private List<PrintArtsCalculate> GetPrintArtsCalculateCache()
        {
            if (cache == null)
            {
                try
                {
                    cache = aCalculateDal.GetAllPrintArtsCalculate();
                }
                catch (Exception ex)
                {
                    throw HandleException(ex, "初始化印刷工艺费用计算缓存失败");
                }
            }

            return cache;
        }

        public void AddPrintArtsCalculate(PrintArtsCalculate aCalculate)
        {
            try
            {
                aCalculateDal.AddPrintArtsCalculate(aCalculate);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "添加印刷工艺费用计算公式失败");
            }

            // The cache is changed only after the insert succeeds, and it stores the caller's own
            // object, so lookups see that object as the insert left it.
            GetPrintArtsCalculateCache().Add(aCalculate);
        }

        public void DeletePrintArtsCalculate(int aCalculateID)
        {
            try
            {
                if (aCalculateDal.DeletePrintArtsCalculate(aCalculateID) <= 0)
                {
                    throw new BllException("删除印刷工艺费用计算公式失败");
                }
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "删除印刷工艺费用计算公式失败");
            }

            // If the delete throws, this line is never reached and the cache is left as it was.
            GetPrintArtsCalculateCache().RemoveAll(d => d.PrintArtsCalculateID == aCalculateID);
        }

        public void UpdatePrintArtsCalculate(PrintArtsCalculate aCalculate)
        {
            try
            {
                if (aCalculateDal.UpdatePrintArtsCalculate(aCalculate) <= 0)
                {
                    throw new BllException("修改印刷工艺费用计算公式失败");
                }
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "修改印刷工艺费用计算公式失败");
            }

            // An update is done as remove then add, which moves the formula to the end of the
            // list; GetPrintArtsCalculateByPrintArtsMachine sorts by ID, so this ordering does not
            // affect it.
            GetPrintArtsCalculateCache().RemoveAll(d => d.PrintArtsCalculateID == aCalculate.PrintArtsCalculateID);
            GetPrintArtsCalculateCache().Add(aCalculate);
        }

        /// <summary>
        /// Example: with stored arts A and B and incoming arts B and C, A is deleted, the incoming
        /// B takes the stored B's ID and is updated, and C is added. The incoming list is copied,
        /// so removals leave the caller's list intact, but matched objects themselves receive the
        /// stored ID.
        /// </summary>
        public void UpdateMachineCalculate(int machineID, List<PrintArtsCalculate> l)
        {
            List<PrintArtsCalculate> calList = GetPrintArtsCalculateByMachine(machineID);
            List<PrintArtsCalculate> disposeList = new List<PrintArtsCalculate>(l);

            foreach (PrintArtsCalculate stored in calList)
            {
                // Each stored formula matches at most the first incoming one with the same
                // PrintArts; any incoming duplicates left over are added as new formulas.
                int index = disposeList.FindIndex(t => t.PrintArts == stored.PrintArts);
                if (index < 0)
                {
                    DeletePrintArtsCalculate(stored.PrintArtsCalculateID);
                }
                else
                {
                    PrintArtsCalculate cal = disposeList[index];
                    cal.PrintArtsCalculateID = stored.PrintArtsCalculateID;
                    UpdatePrintArtsCalculate(cal);

                    disposeList.RemoveAt(index);
                }
            }

            foreach (PrintArtsCalculate cal in disposeList)
            {
                AddPrintArtsCalculate(cal);
            }
        }

        public PrintArtsCalculate GetPrintArtsCalculate(int aCalculateID)
        {
            return GetPrintArtsCalculateCache().Where(d => d.PrintArtsCalculateID == aCalculateID).FirstOrDefault();
        }

        /// <summary>
        /// Filters by PrintArts, then by machine and by customer only when those are given, and
        /// returns the match with the lowest ID or null. A null customer therefore matches formulas
        /// for any customer.
        /// </summary>
        public PrintArtsCalculate GetPrintArtsCalculateByPrintArtsMachine(int printArts, int? machineID, int? customer)
        {
            List<PrintArtsCalculate> list = GetPrintArtsCalculateCache().FindAll(d => d.PrintArts == printArts);

            if (machineID.HasValue)
            {
                list = list.FindAll(d => d.PrintMachine == machineID.Value);
            }
            if (customer.HasValue)
            {
                list = list.FindAll(d => d.Customer == customer.Value);
            }

            // FindAll returns a new list, so this sort leaves the cache's order alone.
            list.Sort((a, b) =>
                {
                    return a.PrintArtsCalculateID.CompareTo(b.PrintArtsCalculateID);
                });

            return list.FirstOrDefault();
        }

        public List<PrintArtsCalculate> GetPrintArtsCalculateByMachine(int machineID)
        {
            return GetPrintArtsCalculateCache().FindAll(d => d.PrintMachine == machineID);
        }
    }
}
