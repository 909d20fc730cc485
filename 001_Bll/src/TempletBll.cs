/*
 * Manages plate-room records for parts through a data-access object from DalFactory. Adding a
 * record copies its part's Processing value onto it, so the record can later be found by
 * GetTempletByProcessing. The overload of UpdateTemplet that takes a part ID syncs that part's
 * whole set inside one TransactionScope: matching IDs are updated, unmatched ones are added, and
 * leftovers are deleted.
 */
using System;
using System.Collections.Generic;
using Torravio.Common;
using Torravio.Common.Data.Transaction;
using Printery.Model;

namespace Bll
{
    public class TempletBll : Printery.Bll.BaseBll
    {
        /// <summary>
        /// 添加版房
        /// </summary>
        /// <param name="templet"></param>
        public void AddTemplet(Templet templet)
        {
            //求工艺
            PartBll partBll = Printery.Bll.BllFactory.GetBll<PartBll>();
            // PartBll comes from BllFactory. A missing part throws before anything is written, and
            // because this check is outside the try it does not pass through HandleException.
            Printery.Model.Part part = partBll.GetPart(templet.Part);
            if (part == null) throw new Printery.Common.Exceptions.BllException("添加版房时没找到相应的部件");
            // Any Processing value the incoming templet already has is overwritten by the part's.
            templet.Processing = part.Processing;

            try
            {
                templetDal.AddTemplet(templet);
            }
            catch (Exception ex) { throw HandleException(ex, "添加版房失败"); }
        }

        /// <summary>
        /// 删除版房
        /// </summary>
        /// <param name="templetID"></param>
        public void DeleteTemplet(int templetID)
        {
            try
            {
                // Zero affected rows counts as failure, so deleting an unknown ID raises an error.
                if (templetDal.DeleteTemplet(templetID) <= 0) throw new Printery.Common.Exceptions.BllException("删除版房失败");
            }
            catch (Exception ex) { throw HandleException(ex, "删除版房失败"); }
        }

        /// <summary>
        /// 修改版房
        /// </summary>
        /// <param name="templet"></param>
        public void UpdateTemplet(Templet templet)
        {
            try
            {
                if (templetDal.UpdateTemplet(templet) <= 0) throw new Printery.Common.Exceptions.BllException("修改版房失败");
            }
            catch (Exception ex) { throw HandleException(ex, "修改版房失败"); }
        }

        /// <summary>
        /// 修改部件的版房
        /// </summary>
        /// <param name="partID"></param>
        /// <param name="templets"></param>
        public void UpdateTemplet(int partID, ICollection<Templet> templets)
        {
            // The existing records are loaded before the scope opens. Each one is removed from
            // this list when an input matches it, so at the end the list holds the stored templets
            // missing from the input.
            List<Templet> list = GetTempletByPart(partID);
            using (TransactionScope tran = new TransactionScope())
            {
                foreach (Templet t in templets)
                {
                    // Example: stored IDs 4 and 5, with inputs of ID 5 and a new templet matching
                    // no stored ID. Record 5 is updated, the new templet is attached to the part
                    // and added, and record 4 is deleted.
                    int index = list.FindIndex(d => d.TempletID == t.TempletID);
                    if (index >= 0)
                    {
                        UpdateTemplet(t);
                        list.RemoveAt(index);
                    }
                    else
                    {
                        // Part must be set before AddTemplet, which looks up that part to fill
                        // Processing.
                        t.Part = partID;
                        AddTemplet(t);
                    }
                }

                foreach (Templet t in list)
                {
                    DeleteTemplet(t.TempletID);
                }

                // An exception from any update, add or delete skips Complete, so the scope is
                // disposed without being completed.
                tran.Complete();
            }
        }



        /// <summary>
        /// 获取版房
        /// </summary>
        /// <param name="templetID"></param>
        /// <returns></returns>
        public Templet GetTemplet(int templetID)
        {
            try
            {
                return templetDal.GetTemplet(templetID);
            }
            catch (Exception ex) { throw HandleException(ex, "获取版房失败"); }
        }

        /// <summary>
        /// 根据报价单获取版房
        /// </summary>
        /// <param name="processingID"></param>
        /// <returns></returns>
        public List<Templet> GetTempletByProcessing(int processingID)
        {
            try
            {
                return templetDal.GetTempletByProcessing(processingID);
            }
            catch (Exception ex) { throw HandleException(ex, "根据报价单获取版房失败"); }
        }

        /// <summary>
        /// 根据部件获取版房
        /// </summary>
        /// <param name="partID"></param>
        /// <returns></returns>
        public List<Templet> GetTempletByPart(int partID)
        {
            try
            {
                return templetDal.GetTempletByPart(partID);
            }
            catch (Exception ex) { throw HandleException(ex, "根据部件获取版房失败"); }
        }

        /// <summary>
        /// 查询版房列表
        /// </summary>
        /// <param name="factory"></param>
        /// <param name="beginDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        public PageList<Templet> GetTempletList(int pageIndex, int pageSize, int? factory, DateTime? beginDate, DateTime? endDate)
        {
            try
            {
                return templetDal.GetTempletList(pageIndex, pageSize, factory, beginDate, endDate);
            }
            catch (Exception ex) { throw HandleException(ex, "查询版房列表失败"); }
        }

        Dal.TempletDal templetDal = Printery.IDal.DalFactory.GetDal<Dal.TempletDal>();
    }
}
