/*
 * Keeps open-size settings in a static list loaded once from the data layer and answers every
 * lookup from that list. Each write goes to the data layer first and is copied into the list only
 * if it succeeds. Add and update reject the Special spec and reject a second entry with the same
 * spec and paper count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Printery.IDal;
using Dal;
using Printery.Model;
using Printery.Common.Exceptions;
using Torravio.Common;

namespace Bll
{
    public class OpenSizeBll : Printery.Bll.BaseBll
    {
        OpenSizeDal openSizeDal = DalFactory.GetDal<OpenSizeDal>();

        public void InitCache()
        {
            GetOpenSizeCache();
        }

        /// <summary>
        /// This list is static, so every OpenSizeBll instance shares it. Null means it is not
        /// loaded yet, and a failed load leaves it null so the next call tries again.
        /// </summary>
        static List<OpenSize> cache = null;
        List<OpenSize> GetOpenSizeCache()
        {
            if (cache == null)
            {
                try
                {
                    cache = openSizeDal.GetAllOpenSize();
                }
                catch (Exception ex)
                {
                    throw HandleException(ex, "初始开度缓存失败");
                }
            }
            return cache;
        }

        public void AddOpenSize(OpenSize openSize)
        {
            // The Special (zero, unset) spec is rejected, and the message shows its enum name.
            if (openSize.Spec == OpenSizeSpec.Special)
                throw new BllException("您不能选择“" + EnumUtils.GetName(openSize.Spec) + "”");

            // No two entries may share both Spec and Papers. This check uses the cache, not the
            // data layer.
            OpenSize o = GetOpenSize(openSize.Spec, openSize.Papers);
            if (o != null)
                throw new BllException(string.Format("已存在“{0}”的开度设置", openSize.FullName));

            try
            {
                openSizeDal.AddOpenSize(openSize);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "添加开度失败");
            }
            // The caller's object itself is stored, so any later change the caller makes to it
            // also shows in the cache.
            GetOpenSizeCache().Add(openSize);
        }

        public void DeleteOpenSize(int openSizeID)
        {
            try
            {
                if (openSizeDal.DeleteOpenSize(openSizeID) <= 0)
                    throw new BllException("删除开度失败");
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "删除开度失败");
            }
            GetOpenSizeCache().RemoveAll(d => d.OpenSizeID == openSizeID);
        }

        public void UpdateOpenSize(OpenSize openSize)
        {
            if (openSize.Spec == OpenSizeSpec.Special)
                throw new BllException("您不能选择“" + EnumUtils.GetName(openSize.Spec) + "”");

            OpenSize o = GetOpenSize(openSize.Spec, openSize.Papers);
            // A match on Spec and Papers is allowed only when it is the entry being edited.
            // Editing ID 5 to a pair already held by ID 5 passes, while a pair held by ID 7
            // throws.
            if (o != null && o.OpenSizeID != openSize.OpenSizeID)
                throw new BllException(string.Format("已存在“{0}”的开度设置", openSize.FullName));
            try
            {
                if (openSizeDal.UpdateOpenSize(openSize) <= 0)
                    throw new BllException("修改开度尺寸失败");
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "修改开度尺寸失败");
            }
            // Removing and then adding moves the entry to the end of the list. This can change
            // which entry FindOpenSize returns for that paper count.
            GetOpenSizeCache().RemoveAll(d => d.OpenSizeID == openSize.OpenSizeID);
            GetOpenSizeCache().Add(openSize);
        }

        public void UpdateDefaultSize(int openSizeID, int width, int height)
        {
            try
            {
                if (openSizeDal.UpdateDefaultSize(openSizeID, width, height) <= 0)
                    throw new BllException("修改开度的默认尺寸失败");
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "修改开度的默认尺寸失败");
            }
            // The cached object is patched in place. If the ID is not in the cache, only the
            // stored row changes.
            OpenSize openSize = GetOpenSize(openSizeID);
            if (openSize != null)
            {
                openSize.Width = width;
                openSize.Height = height;
            }
        }

        public OpenSize GetOpenSize(int openSizeID)
        {
            return GetOpenSizeCache().FirstOrDefault(d => d.OpenSizeID == openSizeID);
        }

        public OpenSize GetOpenSize(OpenSizeSpec spec, int papers)
        {
            return GetOpenSizeCache().FirstOrDefault(d => d.Spec == spec && d.Papers == papers);
        }

        public List<OpenSize> GetOpenSizeByPapers(int papers)
        {
            return GetOpenSizeCache().FindAll(d => d.Papers == papers);
        }

        public OpenSize FindOpenSize(int papers)
        {
            // Returns the first entry in cache order with this paper count, or null if none has
            // it.
            List<OpenSize> openSizes = GetOpenSizeByPapers(papers);
            return openSizes.Count > 0 ? openSizes[0] : null;
        }

        public string GetOpenSizeName(int openSizeID)
        {
            OpenSize openSize = GetOpenSize(openSizeID);
            // For example, Papers 16, Width 21 and Height 29 give "16开(21cm*29cm)". An unknown ID
            // gives an empty string.
            return openSize != null ?
                string.Format("{0}开({1}cm*{2}cm)", openSize.Papers, openSize.Width, openSize.Height) : "";
        }

        public List<OpenSize> GetAllOpenSize()
        {
            // Returns the cache list itself, so a caller that adds or removes items changes the
            // shared cache.
            return GetOpenSizeCache();
        }

        public List<OpenSize> GetOpenSizeList(OpenSizeSpec? spec)
        {
            List<OpenSize> os = GetOpenSizeCache();
            // With null, the cache list itself is returned. With a value, FindAll builds a new
            // list, but its items are still the cached objects.
            if (spec != null)
                os = os.FindAll(d => d.Spec == spec.Value);

            return os;
        }
    }
}
