/*
 * Wraps discount data-access calls in business methods that stamp the operate time on writes,
 * check affected-row counts on deletes and updates, and pass each exception raised inside their
 * try blocks to the inherited HandleException with a fixed message, throwing whatever it returns.
 * Reads and the delete by customer return or ignore the data-layer result without further checks.
 */
using System;
using Dal;
using Printery.Model;
using System.Collections.Generic;
using Printery.Common.Exceptions;

namespace Bll
{
    public class DiscountBll : Printery.Bll.BaseBll
    {
        /// <summary>
        /// Data-access object obtained from the factory when each instance is created; every method
        /// in this class delegates to it.
        /// </summary>
        private DiscountDal discountDal = Printery.IDal.DalFactory.GetDal<DiscountDal>();
        /// <summary>
        /// 添加客户折扣
        /// </summary>
        /// <param name="discount"></param>
        /// <exception cref="ExceptionWithErrorId: TableDBerror"></exception>
        public void AddDiscount(Discount discount)
        {
            // The timestamp is set before the try block, so it is assigned even when the insert
            // later fails, and the caller's object keeps the new value.
            discount.OperateTime = DateTime.Now;
            try
            {
                discountDal.AddDiscount(discount);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "添加客户折扣失败");
            }
        }
        /// <summary>
        /// 删除客户折扣
        /// </summary>
        /// <param name="discountID"></param>
        /// <exception cref="ExceptionWithErrorId: TableDBerror"></exception>
        /// <exception cref="ExceptionWithErrorId: DeleteObjNoFind"></exception>
        public void DeleteDiscount(int discountID)
        {
            try
            {
                // The data layer reports how many rows were removed; zero or fewer means nothing
                // was deleted, for example when no discount has this ID.
                if (discountDal.DeleteDiscount(discountID) <= 0)
                {
                    // Thrown inside the try, so the catch below receives it and passes it to
                    // HandleException with the same message instead of letting it escape directly.
                    throw new BllException("删除客户折扣失败");
                }
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "删除客户折扣失败");
            }
        }
        /// <summary>
        /// 根据客户删除折扣信息
        /// </summary>
        /// <param name="customerID"></param>
        /// <exception cref="ExceptionWithErrorId: TableDBerror"></exception>
        public void DeleteDiscountByCustomer(int customerID)
        {
            try
            {
                // The removed-row count is ignored, so a customer with no discounts completes
                // without error.
                discountDal.DeleteDiscountByCustomer(customerID);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "根据客户删除折扣信息失败");
            }
        }
        /// <summary>
        /// 更新客户折扣
        /// </summary>
        /// <param name="discount"></param>
        /// <exception cref="ExceptionWithErrorId: TableDBerror"></exception>
        /// <exception cref="ExceptionWithErrorId: UpdateObjNoFind"></exception>
        public void UpdateDiscount(Discount discount)
        {
            // As in AddDiscount, the operate time is refreshed before the update is attempted.
            discount.OperateTime = DateTime.Now;
            try
            {
                // A count of zero or fewer means no row was changed, and it is raised through the
                // same catch path as a database error.
                if (discountDal.UpdateDiscount(discount) <= 0)
                {
                    throw new BllException("修改客户折扣失败");
                }
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "修改客户折扣失败");
            }
        }
        /// <summary>
        /// 获取客户折扣信息
        /// </summary>
        /// <param name="discountID"></param>
        /// <returns></returns>
        /// <exception cref="ExceptionWithErrorId: TableDBerror"></exception>
        public Discount GetDiscount(int discountID)
        {
            try
            {
                return discountDal.GetDiscount(discountID);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "获取客户折扣信息失败");
            }
        }
        /// <summary>
        /// 根据客户获取折扣信息
        /// </summary>
        /// <param name="customerID"></param>
        /// <exception cref="ExceptionWithErrorId: TableDBerror"></exception>
        /// <exception cref="ExceptionWithErrorId: NoBaseObject"></exception>
        public Discount GetDiscountByCustomer(int customerID)
        {
            try
            {
                return discountDal.GetDiscountByCustomer(customerID);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "根据客户获取折扣信息失败");
            }
        }
        /// <summary>
        /// 获取折扣信息列表
        /// </summary>
        /// <param name="customerID">筛选条件为空则不筛选</param>
        /// <exception cref="ExceptionWithErrorId: TableDBerror"></exception>
        public List<Discount> GetDiscountList(int? customerID)
        {
            try
            {
                // A null customerID is passed through unchanged, which the parameter documentation
                // describes as applying no customer filter.
                return discountDal.GetDiscountList(customerID);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "获取折扣信息列表失败");
            }
        }
    }
}
