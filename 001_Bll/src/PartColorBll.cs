/*
 * Passes part print-colour operations straight to the data layer with no caching. Every failure is
 * wrapped by HandleException with a message for that operation.
 */
using System;
using Printery.IDal;
using Dal;
using Printery.Model;
using Printery.Common.Exceptions;

namespace Bll
{
    public class PartColorBll : Printery.Bll.BaseBll
    {
        PartColorDal partColorDal = DalFactory.GetDal<PartColorDal>();

        public void AddPartColor(PartColor partColor)
        {
            try
            {
                partColorDal.AddPartColor(partColor);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "添加部件印刷颜色失败");
            }
        }

        public void UpdatePartColor(PartColor partColor)
        {
            try
            {
                // Zero updated rows raises a BllException, which the catch below also sends
                // through HandleException.
                if (partColorDal.UpdatePartColor(partColor) <= 0)
                    throw new BllException("修改部件印刷颜色失败");
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "修改部件印刷颜色失败");
            }
        }

        public void DeletePartColor(int partColorID)
        {
            try
            {
                // Only a negative count throws, so deleting an ID that matches no row returns
                // normally.
                if (partColorDal.DeletePartColor(partColorID) < 0)
                    throw new BllException("删除部件印刷颜色失败");
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "删除部件印刷颜色失败");
            }
        }

        public void DeleteColorByPart(int partID)
        {
            try
            {
                // Nothing returned by this call is checked, so only an exception counts as
                // failure.
                partColorDal.DeleteColorByPart(partID);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "删除部件的印刷颜色失败");
            }
        }

        public PartColor GetPartColor(int partColorID)
        {
            try
            {
                return partColorDal.GetPartColor(partColorID);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "获取部件印刷颜色失败");
            }
        }

        public PartColor GetColorByPart(int partID, bool isBack)
        {
            try
            {
                // Looks up by part and the isBack flag, and returns the data layer's result as is.
                return partColorDal.GetColorByPart(partID, isBack);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "根据部件获取印刷颜色失败");
            }
        }

    }
}
