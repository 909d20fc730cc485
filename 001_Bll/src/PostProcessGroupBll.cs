/*
 * Serves post-process groups from a list loaded once from the data layer and held in a static
 * field shared by every instance. InitCache forces that first load, and every lookup goes through
 * GetPostProcessGroupCache, which loads on first use and afterwards returns the same list object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Printery.IDal;
using Printery.Model;
using Printery.Common.Exceptions;

namespace Bll
{
    public class PostProcessGroupBll : Printery.Bll.BaseBll
    {
        /// <summary>
        /// Null means not yet loaded; nothing in this class clears or reloads it once it is set.
        /// </summary>
        private static List<PostProcessGroup> cache = null;

        private Dal.PostProcessGroupDal postGroupDal = DalFactory.GetDal<Dal.PostProcessGroupDal>();

        public void InitCache()
        {
            GetPostProcessGroupCache();
        }

        private List<PostProcessGroup> GetPostProcessGroupCache()
        {
            if (cache == null)
            {
                try
                {
                    cache = postGroupDal.GetAllPostProcessGroup();
                }
                catch (Exception ex)
                {
                    throw HandleException(ex, "初始后加工组缓存失败");
                }
            }

            return cache;
        }

        public PostProcessGroup GetPostProcessGroup(int postGroupID)
        {
            return GetPostProcessGroupCache().Where(d => d.PostProcessGroupID == postGroupID).FirstOrDefault();
        }

        public string GetPostProcessGroupName(int postGroupID)
        {
            PostProcessGroup group = GetPostProcessGroup(postGroupID);
            // An unknown ID gives an empty string rather than null.
            return group != null ? group.Name : "";
        }

        /// <summary>
        /// Returns the cached list itself, so a caller that changes it changes what every later
        /// lookup sees.
        /// </summary>
        public List<PostProcessGroup> GetAllPostProcessGroup()
        {
            return GetPostProcessGroupCache();
        }
    }
}
