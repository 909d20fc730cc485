/*
 * Keeps post-processing cost formulas in a static list shared by all instances. The list is loaded
 * from the data layer on first use and then kept in step with each successful add, delete and
 * update. Lookups read only that list, never the database. UpdateMachineCalculate reconciles one
 * machine's stored formulas with a new set by matching on post-process type.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bll
{
    /// <summary>
    /// 后加工费用计算
    /// </summary>
    public class PostProcessCalculateBll : Printery.Bll.BaseBll
    {
        /// <summary>
        /// 后加工费用计算初始化
        /// </summary>
        public void InitCache()
        {
            GetPostProcessCalculateCache();
        }

        /// <summary>
        /// 获取后加工费用计算缓存
        /// </summary>
        /// <returns></returns>
        private List<Printery.Model.PostProcessCalculate> GetPostProcessCalculateCache()
        {
            // The list loads only while it is null, so every later call reuses it and database
            // changes made by other means are not seen.
            if (cache == null)
            {
                try
                {
                    cache = pCalculateDal.GetAllPostProcessCalculate();
                }
                catch (Exception ex) { throw HandleException(ex, "初始化后加工费用计算缓存失败"); }
            }
            return cache;
        }

        /// <summary>
        /// 添加后加工费用计算公式
        /// </summary>
        /// <param name="pCalculate"></param>
        /// <returns></returns>
        public void AddPostProcessCalculate(Printery.Model.PostProcessCalculate pCalculate)
        {
            try
            {
                pCalculateDal.AddPostProcessCalculate(pCalculate);
            }
            catch (Exception ex) { throw HandleException(ex, "添加后加工费用计算公式失败"); }

            // This is reached only if the insert did not throw, so the cache never gains a formula
            // the database rejected. The caller's object itself is stored.
            GetPostProcessCalculateCache().Add(pCalculate);
        }

        /// <summary>
        /// 删除后加工费用计算公式
        /// </summary>
        /// <param name="pCalculateID"></param>
        /// <returns></returns>
        public void DeletePostProcessCalculate(int pCalculateID)
        {
            try
            {
                // A count of zero or less means no row was removed. The BllException is caught by
                // the same catch and passed through HandleException, and the cache is left
                // unchanged.
                if (pCalculateDal.DeletePostProcessCalculate(pCalculateID) <= 0) throw new Printery.Common.Exceptions.BllException("删除后加工费用计算公式失败");
            }
            catch (Exception ex) { throw HandleException(ex, "删除后加工费用计算公式失败"); }

            GetPostProcessCalculateCache().RemoveAll(d => d.PostProcessCalculateID == pCalculateID);
        }

        /// <summary>
        /// 修改后加工费用计算公式
        /// </summary>
        /// <param name="pCalculate"></param>
        /// <returns></returns>
        public void UpdatePostProcessCalculate(Printery.Model.PostProcessCalculate pCalculate)
        {
            try
            {
                if (pCalculateDal.UpdatePostProcessCalculate(pCalculate) <= 0) throw new Printery.Common.Exceptions.BllException("修改后加工费用计算公式失败");
            }
            catch (Exception ex) { throw HandleException(ex, "修改后加工费用计算公式失败"); }

            GetPostProcessCalculateCache().RemoveAll(d => d.PostProcessCalculateID == pCalculate.PostProcessCalculateID);
            GetPostProcessCalculateCache().Add(pCalculate);
        }

        /// <summary>
        /// 修改or添加印刷机后加工费用计算公式
        /// </summary>
        /// <param name="machineID"></param>
        /// <param name="l"></param>
        /// <returns></returns>
        public void UpdateMachineCalculate(int machineID, List<Printery.Model.PostProcessCalculate> l)
        {
            // FindAll returns a new list, so deleting from the cache inside the loop does not
            // disturb this iteration.
            List<Printery.Model.PostProcessCalculate> originList = GetPostProcessCalculateByMachine(machineID);
            // This is a shallow copy. Matches are removed from the copy, not from the caller's
            // list, but stored IDs are still written onto the caller's objects.
            List<Printery.Model.PostProcessCalculate> updateList = l.GetRange(0, l.Count);
            foreach (Printery.Model.PostProcessCalculate tc in originList)
            {
                // Example: stored type 1 (ID 10) and type 2 (ID 11), new types 2 and 3. ID 10 is
                // deleted, type 2 is updated as ID 11, and type 3 is added below. A repeated new
                // type is matched once; its extra entries are added. Each step saves on its own
                // call.
                int updateIndex = updateList.FindIndex(t => t.PostProcessType == tc.PostProcessType);
                if (updateIndex < 0)
                {
                    DeletePostProcessCalculate(tc.PostProcessCalculateID);
                }
                else
                {
                    Printery.Model.PostProcessCalculate pCalculate = updateList[updateIndex];
                    pCalculate.PostProcessCalculateID = tc.PostProcessCalculateID;
                    UpdatePostProcessCalculate(pCalculate);
                    updateList.RemoveAt(updateIndex);
                }
            }

            foreach (Printery.Model.PostProcessCalculate pCalculate in updateList)
            {
                AddPostProcessCalculate(pCalculate);
            }
        }

        /// <summary>
        /// 获取后加工费用计算
        /// </summary>
        /// <param name="pCalculateID"></param>
        /// <returns></returns>
        public Printery.Model.PostProcessCalculate GetPostProcessCalculate(int pCalculateID)
        {
            return GetPostProcessCalculateCache().FirstOrDefault(d => d.PostProcessCalculateID == pCalculateID);
        }

        /// <summary>
        /// 获取后加工费用计算公式
        /// </summary>
        /// <param name="postProcessType"></param>
        /// <param name="machineID"></param>
        /// <param name="customer"></param>
        /// <returns></returns>
        public Printery.Model.PostProcessCalculate GetPostProcessCalculateByTypeMachine(int postProcessType, int? machineID, int? customer)
        {
            // A null machineID or customer skips that filter. Example: matches with IDs 7 and 3
            // give ID 3 after sorting. The sort acts on the FindAll copy, not on the cache, and no
            // match returns null.
            List<Printery.Model.PostProcessCalculate> list = GetPostProcessCalculateCache().FindAll(d => d.PostProcessType == postProcessType);
            if (machineID != null) list = list.FindAll(d => d.PrintMachine == machineID.Value);
            if (customer != null) list = list.FindAll(d => d.Customer == customer.Value);

            list.Sort(delegate(Printery.Model.PostProcessCalculate a, Printery.Model.PostProcessCalculate b)
            {
                return a.PostProcessCalculateID.CompareTo(b.PostProcessCalculateID);
            });
            return list.FirstOrDefault();
        }

        /// <summary>
        /// 获取印刷机的后加工费用计算公式
        /// </summary>
        /// <param name="machineID"></param>
        /// <returns></returns>
        public List<Printery.Model.PostProcessCalculate> GetPostProcessCalculateByMachine(int machineID)
        {
            // The list is new, but its elements are the cached objects, so editing them changes
            // the cache.
            return GetPostProcessCalculateCache().FindAll(d => d.PrintMachine == machineID);
        }

        /// <summary>
        /// Null means not yet loaded. Because the field is static, every instance shares the same
        /// list.
        /// </summary>
        static List<Printery.Model.PostProcessCalculate> cache = null;
        Dal.PostProcessCalculateDal pCalculateDal = Printery.IDal.DalFactory.GetDal<Dal.PostProcessCalculateDal>();
    }
}
