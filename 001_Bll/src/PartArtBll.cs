/*
 * Passes part printing-process records to a data-access object from DalFactory: add one, delete a
 * part's records, fetch one by ID, or fetch a part's records filtered by side. Each call is
 * wrapped so that a data-layer exception is rethrown through HandleException with a message for
 * that action.
 */
using System;
using System.Collections.Generic;

namespace Bll
{
    /// <summary>
    /// 印刷机印刷工艺
    /// </summary>
    public class PartArtBll : Printery.Bll.BaseBll
    {

        /// <summary>
        /// 添加部件印刷工艺
        /// </summary>
        /// <param name="partArt"></param>
        /// <returns></returns>
        public void AddPartArt(Printery.Model.PartArt partArt)
        {
            try
            {
                this.partArtDal.AddPartArt(partArt);
            }
            catch (Exception e) { throw this.HandleException(e, "添加部件印刷工艺失败"); }
        }

        /// <summary>
        /// 删除部件的印刷工艺
        /// </summary>
        /// <param name="partID"></param>
        /// <returns></returns>
        public void DeletePartArt(int partID)
        {
            try
            {
                // Deletes by part ID, not by record ID. Unlike the deletes in the other classes
                // here, it does not check a row count, so removing nothing raises no error.
                this.partArtDal.DeletePartArt(partID);
            }
            catch (Exception e) { throw this.HandleException(e, "删除部件的印刷工艺设置失败"); }
        }

        /// <summary>
        /// 获取部件印刷工艺
        /// </summary>
        /// <param name="partArtID"></param>
        /// <returns></returns>
        public Printery.Model.PartArt GetPartArt(int partArtID)
        {
            try
            {
                return this.partArtDal.GetPartArt(partArtID);
            }
            catch (Exception e) { throw this.HandleException(e, "获取部件印刷工艺失败"); }
        }

        /// <summary>
        /// 根据部件分开获取印刷工艺
        /// </summary>
        /// <param name="partID"></param>
        /// <param name="isBack"></param>
        /// <returns></returns>
        public List<Printery.Model.PartArt> GetPartArt(int partID, bool? isBack)
        {
            try
            {
                // isBack is passed on unchanged, so a null value is left to the data layer to
                // interpret.
                return this.partArtDal.GetPartArt(partID, isBack);
            }
            catch (Exception e) { throw this.HandleException(e, "获取部件印刷工艺失败"); }
        }

        Dal.PartArtDal partArtDal = Printery.IDal.DalFactory.GetDal<Dal.PartArtDal>();
    }
}
