/*
 * Serves print-art records from a static list filled once from the data layer. It offers only
 * reads, so nothing here changes the list after loading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Printery.IDal;
using Dal;
using Printery.Model;
using Printery.Common.Exceptions;

namespace Bll
{
    public class PrintArtsBll : Printery.Bll.BaseBll
    {
        PrintArtsDal artsDal = DalFactory.GetDal<PrintArtsDal>();

        public void InitCache()
        {
            GetPrintArtsCache();
        }

        //缓存
        static List<PrintArts> cache = null;
        /// <summary>
        /// A failed load leaves cache null, so the next call tries again.
        /// </summary>
        List<PrintArts> GetPrintArtsCache()
        {
            if (cache == null)
            {
                try
                {
                    cache = artsDal.GetAllPrintArts();
                }
                catch (Exception ex)
                {
                    throw HandleException(ex, "初始化缓存失败");
                }
            }
            return cache;
        }

        public PrintArts GetPrintArts(int artsID)
        {
            return GetPrintArtsCache().FirstOrDefault(d => d.PrintArtsID == artsID);
        }

        public string GetArtsName(int artsID)
        {
            PrintArts arts = GetPrintArts(artsID);
            // An unknown ID yields an empty string rather than null.
            return arts != null ? arts.Name : "";
        }

        public List<PrintArts> GetAllPrintArts()
        {
            return GetPrintArtsCache();
        }

        public List<PrintArts> GetPrintArtsList(bool? isDouble)
        {
            List<PrintArts> list = GetPrintArtsCache();
            // Null returns the cache list itself, while true or false returns a new filtered list.
            if (isDouble != null)
                list = list.FindAll(d => d.IsDouble == isDouble.Value);

            return list;
        }
    }
}
