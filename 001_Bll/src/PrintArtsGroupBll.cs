/*
 * Serves printing-process groups from a static list shared by all instances and loaded once from
 * the data layer on first use. No method here writes to it, so looking up a group or its name by
 * ID and getting the full list all read that same list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Printery.Model;

namespace Bll
{
    /// <summary>
    /// 印刷工艺组
    /// </summary>
    public class PrintArtsGroupBll : Printery.Bll.BaseBll
    {
        /// <summary>
        /// 印刷工艺组初始化
        /// </summary>
        public void InitCache()
        {
            GetPrintArtsGroupCache();
        }

        /// <summary>
        /// 获取印刷工艺组缓存
        /// </summary>
        /// <returns></returns>
        private List<PrintArtsGroup> GetPrintArtsGroupCache()
        {
            // The list loads only while it is null; after that it is reused without going back to
            // the database.
            if (cache == null)
            {
                try
                {
                    cache = artGroupDal.GetAllArtGroup();
                }
                catch (Exception ex) { throw HandleException(ex, "初始化印刷工艺组缓存失败"); }
            }
            return cache;
        }

        /// <summary>
        /// 获取印刷工艺组
        /// </summary>
        /// <param name="artGroupID"></param>
        /// <returns></returns>
        public PrintArtsGroup GetArtGroup(int artGroupID)
        {
            return GetPrintArtsGroupCache().FirstOrDefault(d => d.PrintArtsGroupID == artGroupID);
        }

        /// <summary>
        /// 获取印刷工艺组名称
        /// </summary>
        /// <returns></returns>
        public string GetArtGroupName(int artGroupID)
        {
            Printery.Model.PrintArtsGroup artGroup = this.GetArtGroup(artGroupID);
            // An unknown ID yields an empty string rather than null.
            return artGroup != null ? artGroup.Name : "";
        }

        /// <summary>
        /// 获取所有印刷工艺组
        /// </summary>
        /// <returns></returns>
        public List<PrintArtsGroup> GetAllArtGroup()
        {
            // This returns the cached list itself, not a copy, so any change a caller makes to it
            // is seen by every later lookup.
            return GetPrintArtsGroupCache();
        }

        /// <summary>
        /// Null until the first load, and shared by all instances.
        /// </summary>
        static List<PrintArtsGroup> cache = null;
        Dal.PrintArtsGroupDal artGroupDal = Printery.IDal.DalFactory.GetDal<Dal.PrintArtsGroupDal>();
    }
}
