/*
 * Serves post-processing types from a list loaded once through PostProcessTypeDal and held in a
 * static field shared by all instances; every lookup reads that list, and InitCache loads it ahead
 * of first use.
 */
using System;
using System.Linq;
using Printery.Model;
using Dal;
using System.Collections.Generic;

namespace Bll
{
    public class PostProcessTypeBll : Printery.Bll.BaseBll
    {
        private PostProcessTypeDal typeDal = Printery.IDal.DalFactory.GetDal<PostProcessTypeDal>();
        /// <summary>
        /// Stays null until the first load; no code here reloads it afterwards.
        /// </summary>
        private static List<PostProcessType> cache = null;

        public void InitCache()
        {
            GetPostProcessTypeCache();
        }
        private List<PostProcessType> GetPostProcessTypeCache()
        {
            if (cache == null)
            {
                try
                {
                    // If the data layer throws, cache remains null and the next call tries again.
                    cache = typeDal.GetAllPostProcessType();
                }
                catch (Exception ex)
                {
                    throw HandleException(ex, "初始化后加工类型缓存失败");
                }
            }
            return cache;
        }
        /// <summary>
        /// 根据ID获取后加工类型
        /// </summary>
        /// <param name="typeID"></param>
        public PostProcessType GetPostProcessType(int typeID)
        {
            return GetPostProcessTypeCache().FirstOrDefault(d => d.PostProcessTypeID == typeID);
        }
        public string GetTypeName(int typeID)
        {
            var type = GetPostProcessType(typeID);
            // An unknown ID yields an empty string rather than null.
            return type != null ? type.Name : "";
        }
        /// <summary>
        /// 获取所有的后加工类型
        /// </summary>
        /// <returns></returns>
        public List<PostProcessType> GetAllPostProcessType()
        {
            // Returns the cached list itself, so changes callers make to it affect every later
            // lookup.
            return GetPostProcessTypeCache();
        }
    }
}
