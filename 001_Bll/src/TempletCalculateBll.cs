/*
 * Caches plate-room cost settings in a static list shared by all instances. The list is filled
 * from the data layer on first use and afterwards changed only after each add, delete or update
 * succeeds. Every lookup reads the list rather than the database. UpdateMachineCalculate matches a
 * machine's stored settings to a new set by plate-room type, and
 * GetTempletCalculateByTempletTypeMachine returns the lowest-ID setting that fits a type and the
 * optional machine and customer.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bll
{
    public class TempletCalculateBll : Printery.Bll.BaseBll
    {
        /// <summary>
        /// 版房费用计算初始化
        /// </summary>
        public void InitCache()
        {
            GetTempletCalculateCache();
        }

        /// <summary>
        /// 获取版房费用计算缓存
        /// </summary>
        /// <returns></returns>
        private List<Printery.Model.TempletCalculate> GetTempletCalculateCache()
        {
            // The list loads only while it is null. After that it is reused, so rows changed in
            // the database by other means do not appear in it.
            if (cache == null)
            {
                try
                {
                    cache = tCalculateDal.GetAllTempletCalculate();
                }
                catch (Exception ex) { throw HandleException(ex, "初始化版房费用计算缓存失败"); }
            }
            return cache;
        }

        /// <summary>
        /// 添加版房费用设置
        /// </summary>
        /// <param name="tCalculate"></param>
        /// <returns></returns>
        public void AddTempletCalculate(Printery.Model.TempletCalculate tCalculate)
        {
            try
            {
                tCalculateDal.AddTempletCalculate(tCalculate);
            }
            catch (Exception ex) { throw HandleException(ex, "添加版房费用设置失败"); }

            // This runs only when the insert did not throw, so the cache never holds a setting the
            // database refused. The caller's object itself is cached.
            GetTempletCalculateCache().Add(tCalculate);
        }

        /// <summary>
        /// 删除版房费用设置
        /// </summary>
        /// <param name="tCalculateID"></param>
        /// <returns></returns>
        public void DeleteTempletCalculate(int tCalculateID)
        {
            try
            {
                // A count of zero or less means nothing was deleted. The BllException goes through
                // the same catch into HandleException, and the cache is not touched.
                if (tCalculateDal.DeleteTempletCalculate(tCalculateID) <= 0) throw new Printery.Common.Exceptions.BllException("删除版房费用设置失败");
            }
            catch (Exception ex) { throw HandleException(ex, "删除版房费用设置失败"); }

            GetTempletCalculateCache().RemoveAll(d => d.TempletCalculateID == tCalculateID);
        }

        /// <summary>
        /// 修改版房费用设置
        /// </summary>
        /// <param name="tCalculate"></param>
        /// <returns></returns>
        public void UpdateTempletCalculate(Printery.Model.TempletCalculate tCalculate)
        {
            try
            {
                if (tCalculateDal.UpdateTempletCalculate(tCalculate) <= 0) throw new Printery.Common.Exceptions.BllException("修改版房费用设置失败");
            }
            catch (Exception ex) { throw HandleException(ex, "修改版房费用设置失败"); }

            // The cached entry with the same ID is replaced by the caller's object, but only after
            // at least one database row was updated.
            GetTempletCalculateCache().RemoveAll(d => d.TempletCalculateID == tCalculate.TempletCalculateID);
            GetTempletCalculateCache().Add(tCalculate);
        }

        /// <summary>
        /// 修改or添加印刷机版费计算公式
        /// </summary>
        /// <param name="machineID"></param>
        /// <param name="l"></param>
        /// <returns></returns>
        public void UpdateMachineCalculate(int machineID, List<Printery.Model.TempletCalculate> l)
        {
            // FindAll builds a new list, so deleting from the cache during this loop does not
            // affect the iteration.
            List<Printery.Model.TempletCalculate> originList = GetTempletCalculateByMachine(machineID);
            // This is a shallow copy. Matches are removed from the copy, not from the caller's
            // list, but the stored IDs are written onto the caller's objects.
            List<Printery.Model.TempletCalculate> updateList = l.GetRange(0, l.Count);
            foreach (Printery.Model.TempletCalculate tc in originList)
            {
                // Example: stored type A (ID 20) and type B (ID 21), new types B and C. ID 20 is
                // deleted, B is updated as ID 21, and C is added after the loop. A type repeated
                // in the new list is matched once; its extra entries are added. Every step saves
                // through its own call.
                int updateIndex = updateList.FindIndex(t => t.TempletType == tc.TempletType);
                if (updateIndex < 0)
                {
                    DeleteTempletCalculate(tc.TempletCalculateID);
                }
                else
                {
                    Printery.Model.TempletCalculate tCalculate = updateList[updateIndex];
                    tCalculate.TempletCalculateID = tc.TempletCalculateID;
                    UpdateTempletCalculate(tCalculate);
                    updateList.RemoveAt(updateIndex);
                }
            }

            foreach (Printery.Model.TempletCalculate tCalculate in updateList)
            {
                AddTempletCalculate(tCalculate);
            }
        }


        /// <summary>
        /// 获取版房费用设置
        /// </summary>
        /// <param name="tCalculateID"></param>
        /// <returns></returns>
        public Printery.Model.TempletCalculate GetTempletCalculate(int tCalculateID)
        {
            return GetTempletCalculateCache().FirstOrDefault(d => d.TempletCalculateID == tCalculateID);
        }

        /// <summary>
        /// 获取版房费用设置
        /// </summary>
        /// <param name="templetType"></param>
        /// <param name="machineID"></param>
        /// <param name="customer"></param>
        /// <returns></returns>
        public Printery.Model.TempletCalculate GetTempletCalculateByTempletTypeMachine(Printery.Model.TempletType templetType,int? machineID,int? customer)
        {
            // A null machineID or customer skips that filter. Example: if IDs 9 and 6 both match,
            // sorting by ID returns 6. The sort reorders only the FindAll copy, and an empty
            // result returns null.
            List<Printery.Model.TempletCalculate> list = GetTempletCalculateCache().FindAll(d => d.TempletType == templetType);
            if (machineID != null) list = list.FindAll(d => d.PrintMachine == machineID.Value);
            if (customer != null) list = list.FindAll(d => d.Customer == customer.Value);

            list.Sort(delegate(Printery.Model.TempletCalculate a, Printery.Model.TempletCalculate b)
            {
                return a.TempletCalculateID.CompareTo(b.TempletCalculateID);
            });
            return list.FirstOrDefault();
        }

        /// <summary>
        /// 获取印刷机的版费计算公式
        /// </summary>
        /// <param name="machineID"></param>
        /// <returns></returns>
        public List<Printery.Model.TempletCalculate> GetTempletCalculateByMachine(int machineID)
        {
            // The list is new, but its elements are the cached objects themselves.
            return GetTempletCalculateCache().FindAll(d => d.PrintMachine == machineID);
        }

        /// <summary>
        /// Null until the first load. Being static, it is shared by every instance.
        /// </summary>
        static List<Printery.Model.TempletCalculate> cache = null;
        Dal.TempletCalculateDal tCalculateDal = Printery.IDal.DalFactory.GetDal<Dal.TempletCalculateDal>();
    }
}
