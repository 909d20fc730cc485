/*
 * Holds print-fee calculation settings in a static list loaded once from the data layer. Each
 * successful add, delete and update is mirrored into that list. The lookup by machine and customer
 * picks the lowest-ID match among the cached settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Printery.IDal;
using Dal;
using Printery.Model;
using Printery.Common.Exceptions;

namespace Bll
{
    public class PrintFeeCalculateBll : Printery.Bll.BaseBll
    {
        PrintFeeCalculateDal pCalculateDal = DalFactory.GetDal<PrintFeeCalculateDal>();

        public void InitCache()
        {
            GetPrintFeeCalculateCache();
        }

        //缓存
        static List<PrintFeeCalculate> cache = null;
        List<PrintFeeCalculate> GetPrintFeeCalculateCache()
        {
            if (cache == null) //没数据就从数据库加载一遍
            {
                try
                {
                    cache = pCalculateDal.GetAllPrintFeeCalculate();
                }
                catch (Exception ex)
                {
                    throw HandleException(ex, "初始化印工费计算缓存失败");
                }
            }
            return cache;
        }

        public void AddPrintFeeCalculate(PrintFeeCalculate pCalculate)
        {
            try
            {
                pCalculateDal.AddPrintFeeCalculate(pCalculate);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "添加印工费用计算设置失败");
            }
            // This runs only after the data-layer add returns, so a failed insert never reaches
            // the cache.
            GetPrintFeeCalculateCache().Add(pCalculate);
        }

        public void DeletePrintFeeCalculate(int pCalculateID)
        {
            try
            {
                if (pCalculateDal.DeletePrintFeeCalculate(pCalculateID) <= 0)
                    throw new BllException("删除印工费用计算设置失败");
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "删除印工费用计算设置失败");
            }
            GetPrintFeeCalculateCache().RemoveAll(d => d.PrintFeeCalculateID == pCalculateID);
        }

        public void UpdatePrintFeeCalculate(PrintFeeCalculate pCalculate)
        {
            try
            {
                // Zero updated rows counts as failure, and that BllException is also routed
                // through HandleException below.
                if (pCalculateDal.UpdatePrintFeeCalculate(pCalculate) <= 0)
                    throw new BllException("修改印工费用计算设置失败");
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "修改印工费用计算设置失败");
            }
            // Removing and then adding swaps in the caller's object and moves it to the end of the
            // list.
            GetPrintFeeCalculateCache().RemoveAll(d => d.PrintFeeCalculateID == pCalculate.PrintFeeCalculateID);
            GetPrintFeeCalculateCache().Add(pCalculate);
        }

        public PrintFeeCalculate GetPrintFeeCalculate(int pCalculateID)
        {
            return GetPrintFeeCalculateCache().FirstOrDefault(d => d.PrintFeeCalculateID == pCalculateID);
        }

        public PrintFeeCalculate GetPrintFeeCalculateByMachine(int? machineID, int? customer)
        {
            // The copy stops the Sort below from reordering the shared cache when both filters are
            // null and FindAll never runs.
            List<PrintFeeCalculate> list = new List<PrintFeeCalculate>(GetPrintFeeCalculateCache());
            if (machineID != null)
                list = list.FindAll(d => d.PrintMachine == machineID.Value);
            // Each null filter is skipped, so passing both as null considers every setting.
            if (customer != null)
                list = list.FindAll(d => d.Customer == customer.Value);
            // Sorting by ID makes the result the lowest ID. With ID 3 (machine 2, customer 9) and
            // ID 1 (machine 2, customer 4), machine 2 with customer null returns ID 1, while
            // customer 9 returns ID 3.
            list.Sort((a, b) => a.PrintFeeCalculateID.CompareTo(b.PrintFeeCalculateID));
            return list.FirstOrDefault();
        }
    }
}
