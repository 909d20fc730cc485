using System;
using System.Collections.Generic;
using Printery.Model;
using Torravio.Common;

namespace Bll
{
    /// <summary>
    /// 往来单位
    /// </summary>
    public class ComradeBll : Printery.Bll.BaseBll
    {
        Dal.ComradeDal comradeDal = Printery.IDal.DalFactory.GetDal<Dal.ComradeDal>();

        /// <summary>
        /// 添加往来单位
        /// </summary>
        /// <param name="comrade"></param>
        /// <returns></returns>
        public void AddComrade(Printery.Model.Comrade comrade)
        {
            try
            {
                comradeDal.AddComrade(comrade);
            }
            catch (Exception ex) { throw HandleException(ex, "添加往来单位失败"); }
        }

        /// <summary>
        /// 添加往来单位、打折信息
        /// </summary>
        /// <param name="comrade"></param>
        /// <param name="discount"></param>
        /// <returns></returns>
        public void AddComrade(Printery.Model.Comrade comrade,Printery.Model.Discount discount)
        {
            // The comrade is inserted first so the discount can be linked to the ComradeID it is
            // given. Both inserts run in one scope, so a failed discount leaves no comrade.
            using (Torravio.Common.Data.Transaction.TransactionScope scope = new Torravio.Common.Data.Transaction.TransactionScope())
            {
                this.AddComrade(comrade);
                // A null discount means only the comrade is saved.
                if (discount != null)
                {
                    discount.Customer = comrade.ComradeID;
                    DiscountBll bll = new DiscountBll();
                    bll.AddDiscount(discount);
                }
                scope.Complete();
            }
        }

        /// <summary>
        /// 删除往来单位
        /// </summary>
        /// <param name="comradeID"></param>
        /// <returns></returns>
        public void DeleteComrade(int comradeID)
        {
            // Checked before the transaction so a missing comrade gives a clear error.
            Printery.Model.Comrade comrade = this.GetComrade(comradeID);
            if (comrade == null) throw new Printery.Common.Exceptions.BllException("没找到相应的往来单位");

            try
            {
                // Discounts are deleted before the comrade inside one scope, so a failed comrade
                // delete rolls back the discount delete too.
                using (Torravio.Common.Data.Transaction.TransactionScope scope = new Torravio.Common.Data.Transaction.TransactionScope())
                {
                    DiscountBll discountBll = new DiscountBll();
                    discountBll.DeleteDiscountByCustomer(comradeID);

                    // Throwing inside the scope skips Complete, which rolls back the whole scope.
                    if (comradeDal.DeleteComrade(comradeID) <= 0) throw new Printery.Common.Exceptions.BllException("删除往来单位信息失败");

                    scope.Complete();
                }
            }
            catch (Exception ex) { throw HandleException(ex, "删除往来单位信息失败"); }
        }

        /// <summary>
        /// 修改往来单位
        /// </summary>
        /// <param name="comrade"></param>
        /// <returns></returns>
        public void UpdateComrade(Printery.Model.Comrade comrade)
        {
            try
            {
                if (comradeDal.UpdateComrade(comrade) <= 0) throw new Printery.Common.Exceptions.BllException("修改往来单位失败");
            }
            catch (Exception ex) { throw HandleException(ex, "修改往来单位失败"); }
        }

        /// <summary>
        /// 修改往来单位、打折信息
        /// </summary>
        /// <param name="comrade"></param>
        /// <param name="discount"></param>
        /// <returns></returns>
        public void UpdateComrade(Printery.Model.Comrade comrade, Printery.Model.Discount discount)
        {
            this.UpdateComrade(comrade);
            if (discount != null)
            {
                // The customer's current discount is updated; one is added only when it has none.
                discount.Customer = comrade.ComradeID;
                DiscountBll bll = new DiscountBll();
                Printery.Model.Discount current = bll.GetDiscountByCustomer(comrade.ComradeID);
                if (current == null) bll.AddDiscount(discount);
                else { discount.DiscountID = current.DiscountID; bll.UpdateDiscount(discount); }
            }
        }

        /// <summary>
        /// 获取往来单位
        /// </summary>
        /// <param name="comradeID"></param>
        /// <returns></returns>
        public Printery.Model.Comrade GetComrade(int comradeID)
        {
            try
            {
                return comradeDal.GetComrade(comradeID);
            }
            catch (Exception ex) { throw HandleException(ex, "获取往来单位失败"); }
        }

        /// <summary>
        /// 获取往来单位
        /// </summary>
        /// <param name="name"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public List<Printery.Model.Comrade> GetComradeByName(string name, ComradeType? type)
        {
            try
            {
                return comradeDal.GetComradeByName(name, type);
            }
            catch (Exception ex) { throw HandleException(ex, "根据名称获取往来单位失败"); }
        }

        /// <summary>
        /// 获取往来单位列表
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="keyword"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public PageList<Printery.Model.Comrade> GetComradeList(int pageIndex, int pageSize, string keyword, ComradeType? type)
        {
            try
            {
                return comradeDal.GetComradeList(pageIndex, pageSize, keyword, type);
            }
            catch (Exception ex) { throw HandleException(ex, "获取往来单位列表失败"); }
        }

        /// <summary>
        /// 查询往来单位列表
        /// </summary>
        /// <param name="top"></param>
        /// <param name="keyword"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public List<Printery.Model.Comrade> GetComradeList(int? top, string keyword, ComradeType? type)
        {
            try
            {
                return comradeDal.GetComradeList(top, keyword, type);
            }
            catch (Exception ex) { throw HandleException(ex, "查询往来单位列表失败"); }
        }

        /// <summary>
        /// 获取往来单位列表
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public List<Printery.Model.Comrade> GetComradeList(ComradeType? type)
        {
            try
            {
                return comradeDal.GetComradeList(type);
            }
            catch (Exception ex) { throw HandleException(ex, "获取往来单位列表失败"); }
        }
    }
}
