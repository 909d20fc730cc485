/*
 * Manages a part together with its child records: front and back print arts, templets, and front
 * and back colours. Add, update and delete each run inside a TransactionScope and reach the child
 * records through other Bll classes obtained from BllFactory. An exception before Complete leaves
 * the scope uncompleted, and its work is rolled back. Reads load the part row first and then fill
 * each child collection with separate queries. UpdatePart(processingID, parts) reconciles a whole
 * list against the stored parts by calling the single-part methods for each item.
 */
using System;
using System.Collections.Generic;
using Printery.Bll;
using Printery.Model;
using Printery.Common.Exceptions;
using Printery.IDal;
using Torravio.Common.Data.Transaction;
using System.Collections.ObjectModel;

namespace Bll
{
    public class PartBll : BaseBll
    {
        private Dal.PartDal partDal = DalFactory.GetDal<Dal.PartDal>();

        /// <summary>
        /// Runs once per process. It adds an open-size check to Part's static validator: a part
        /// with no material passes; an unknown material fails; a material whose spec is not Special needs
        /// a nonzero OpenSize.
        /// </summary>
        static PartBll()
        {
            Part.OpenSizeValidateMethod += (p =>
            {
                if (p.Material == 0) return null;

                // Each run of the check fetches the material through MaterialBll, so every
                // validation costs a data-layer read.
                MaterialBll materialBll = BllFactory.GetBll<MaterialBll>();

                Material material = materialBll.GetMaterial(p.Material);
                if (material == null) return "选择的材料无效";

                if (material.Spec != OpenSizeSpec.Special && p.OpenSize == 0) return "请选择开度尺寸";

                return null;
            }
            );
        }

        /// <summary>
        /// The part row is inserted first, and each child is then stamped with part.PartID, which
        /// is read from the same object after partDal.AddPart.
        /// </summary>
        public void AddPart(Part part)
        {
            using (TransactionScope ts = new TransactionScope())
            {
                try
                {
                    partDal.AddPart(part);
                }
                catch (Exception ex)
                {
                    throw HandleException(ex, "添加部件失败");
                }

                // The quote check comes after the insert; throwing here leaves the scope
                // uncompleted, so the inserted part is rolled back with it.
                ProcessingBll processingBll = BllFactory.GetBll<ProcessingBll>();
                Processing processing = processingBll.GetProcessing(part.Processing);
                if (processing == null) throw new BllException("没找到部件的报价单");

                // Count is read without a null check, so Templets, PrintArts and BackPrintArts
                // must be non-null collections, while a null colour is simply skipped.
                if (part.Templets.Count > 0)
                {
                    TempletBll templetBll = BllFactory.GetBll<TempletBll>();
                    foreach (Templet templet in part.Templets)
                    {
                        templet.Part = part.PartID;
                        templetBll.AddTemplet(templet);
                    }
                }

                PartArtBll partArtBll = BllFactory.GetBll<PartArtBll>();
                if (part.PrintArts.Count > 0)
                {
                    foreach (PartArt partArt in part.PrintArts)
                    {
                        // IsBack and Part are set on the caller's own objects.
                        partArt.IsBack = false;
                        partArt.Part = part.PartID;
                        partArtBll.AddPartArt(partArt);
                    }
                }
                if (part.BackPrintArts.Count > 0)
                {
                    foreach (PartArt partArt in part.BackPrintArts)
                    {
                        // Back-side arts share the type of the front ones and are told apart only
                        // by IsBack.
                        partArt.IsBack = true;
                        partArt.Part = part.PartID;
                        partArtBll.AddPartArt(partArt);
                    }
                }

                PartColorBll partColorBll = BllFactory.GetBll<PartColorBll>();
                if (part.PartColor != null)
                {
                    part.PartColor.Part = part.PartID;
                    part.PartColor.IsBack = false;
                    partColorBll.AddPartColor(part.PartColor);
                }
                if (part.BackPartColor != null)
                {
                    part.BackPartColor.Part = part.PartID;
                    part.BackPartColor.IsBack = true;
                    partColorBll.AddPartColor(part.BackPartColor);
                }

                ts.Complete();
            }
        }

        /// <summary>
        /// Returns null without touching children when no part has that ID; otherwise each child
        /// collection is replaced with a fresh ObservableCollection read from storage, discarding
        /// whatever the object held.
        /// </summary>
        public Part GetPart(int partID)
        {
            Part part = null;
            try
            {
                part = partDal.GetPart(partID);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "获取部件失败");
            }

            if (part != null)
            {
                PartArtBll partArtBll = BllFactory.GetBll<PartArtBll>();
                part.PrintArts = new ObservableCollection<PartArt>(partArtBll.GetPartArt(part.PartID, false));
                part.BackPrintArts = new ObservableCollection<PartArt>(partArtBll.GetPartArt(part.PartID, true));

                TempletBll templetBll = BllFactory.GetBll<TempletBll>();
                part.Templets = new ObservableCollection<Templet>(templetBll.GetTempletByPart(part.PartID));

                PartColorBll colorBll = BllFactory.GetBll<PartColorBll>();
                part.PartColor = colorBll.GetColorByPart(partID, false);
                part.BackPartColor = colorBll.GetColorByPart(partID, true);
            }
            return part;
        }

        public int GetPartCountByMaterial(int material)
        {
            try
            {
                return partDal.GetPartCountByMaterial(material);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "获取部件数量失败");
            }
        }

        /// <summary>
        /// Children are deleted before the part row. If the part delete reports zero rows, the
        /// throw leaves the scope uncompleted, so the child deletions are rolled back too.
        /// </summary>
        public void DeletePart(int partID)
        {
            using (TransactionScope ts = new TransactionScope())
            {
                PartArtBll partArtBll = BllFactory.GetBll<PartArtBll>();
                partArtBll.DeletePartArt(partID);

                PartColorBll colorBll = BllFactory.GetBll<PartColorBll>();
                colorBll.DeleteColorByPart(partID);

                TempletBll templetBll = BllFactory.GetBll<TempletBll>();
                // Templets are deleted one at a time by their own ID, while arts and colours are
                // each removed by part ID in a single call.
                foreach (Templet templet in templetBll.GetTempletByPart(partID))
                {
                    templetBll.DeleteTemplet(templet.TempletID);
                }

                try
                {
                    if (partDal.DeletePart(partID) <= 0)
                    {
                        throw new BllException("删除部件失败");
                    }
                }
                catch (Exception ex)
                {
                    throw HandleException(ex, "删除部件失败");
                }

                ts.Complete();
            }
        }

        /// <summary>
        /// Templets are passed to TempletBll.UpdateTemplet as a whole list, while arts and colours
        /// are replaced: every stored row for the part is deleted and then the object's current
        /// ones are inserted again.
        /// </summary>
        public void UpdatePart(Part part)
        {
            using (TransactionScope ts = new TransactionScope())
            {
                try
                {
                    if (partDal.UpdatePart(part) <= 0)
                    {
                        throw new BllException("修改部件失败");
                    }
                }
                catch (Exception ex)
                {
                    throw HandleException(ex, "修改部件失败");
                }

                ProcessingBll processingBll = BllFactory.GetBll<ProcessingBll>();
                Processing processing = processingBll.GetProcessing(part.Processing);
                if (processing == null) throw new BllException("没找到部件的报价单");

                TempletBll templetBll = BllFactory.GetBll<TempletBll>();
                templetBll.UpdateTemplet(part.PartID, part.Templets);

                PartArtBll partArtBll = BllFactory.GetBll<PartArtBll>();
                // Delete-then-add means the stored arts end up exactly matching the object; for
                // example, a part that had 3 front arts and is saved with 1 ends with 1, and empty
                // lists leave it with none.
                partArtBll.DeletePartArt(part.PartID);

                foreach (PartArt partArt in part.PrintArts)
                {
                    partArt.IsBack = false;
                    partArt.Part = part.PartID;
                    partArtBll.AddPartArt(partArt);
                }
                foreach (PartArt partArt in part.BackPrintArts)
                {
                    partArt.IsBack = true;
                    partArt.Part = part.PartID;
                    partArtBll.AddPartArt(partArt);
                }

                PartColorBll partColorBll = BllFactory.GetBll<PartColorBll>();
                // The same replace pattern applies to colours, so a null PartColor or
                // BackPartColor leaves that side with no colour after the save.
                partColorBll.DeleteColorByPart(part.PartID);

                if (part.PartColor != null)
                {
                    part.PartColor.Part = part.PartID;
                    part.PartColor.IsBack = false;
                    partColorBll.AddPartColor(part.PartColor);
                }
                if (part.BackPartColor != null)
                {
                    part.BackPartColor.Part = part.PartID;
                    part.BackPartColor.IsBack = true;
                    partColorBll.AddPartColor(part.BackPartColor);
                }

                ts.Complete();
            }
        }

        /// <summary>
        /// Reconciles the input with stored parts by PartID. For example, with stored parts 1, 2
        /// and 3 and incoming parts 2, 3 and 0: parts 2 and 3 are updated, the part with ID 0 is
        /// added under this processing, and part 1 is deleted.
        /// </summary>
        public void UpdatePart(int processingID, List<Part> parts)
        {
            // The stored list is read before the scope opens, so this read is outside the
            // transaction.
            List<Part> dbParts = GetPartByProcessing(processingID);

            using (TransactionScope ts = new TransactionScope())
            {
                foreach (Part part in parts)
                {
                    int index = dbParts.FindIndex(d => d.PartID == part.PartID);
                    if (index >= 0)
                    {
                        UpdatePart(part);
                        // Removing the matched entry leaves dbParts holding only stored parts
                        // absent from the input, which the second loop deletes; if the input
                        // repeats a PartID, only the first copy is matched and the second is added
                        // as a new part.
                        dbParts.RemoveAt(index);
                    }
                    else
                    {
                        part.Processing = processingID;
                        AddPart(part);
                    }
                }
                foreach (Part part in dbParts)
                {
                    DeletePart(part.PartID);
                }

                ts.Complete();
            }
        }

        /// <summary>
        /// Each part's children are loaded with five further Bll calls per part: two for arts, one
        /// for templets and two for colours.
        /// </summary>
        public List<Part> GetPartByProcessing(int processingID)
        {
            List<Part> partList = null;
            try
            {
                partList = partDal.GetPartByProcessing(processingID);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "根据报价单获取部件失败");
            }

            PartArtBll partArtBll = BllFactory.GetBll<PartArtBll>();

            // partList is iterated without a null check, so the data layer must return an empty
            // list when nothing matches; null entries inside the list are skipped.
            foreach (Part p in partList)
            {
                if (p != null)
                {
                    p.PrintArts = new ObservableCollection<PartArt>(partArtBll.GetPartArt(p.PartID, false));
                    p.BackPrintArts = new ObservableCollection<PartArt>(partArtBll.GetPartArt(p.PartID, true));

                    TempletBll templetBll = BllFactory.GetBll<TempletBll>();
                    p.Templets = new ObservableCollection<Templet>(templetBll.GetTempletByPart(p.PartID));

                    PartColorBll colorBll = BllFactory.GetBll<PartColorBll>();
                    p.PartColor = colorBll.GetColorByPart(p.PartID, false);
                    p.BackPartColor = colorBll.GetColorByPart(p.PartID, true);
                }
            }
            return partList;
        }

        public List<CustomerMaterialStat> GetCustomerMaterialStat(int? customer, DateTime? beginOrderDate, DateTime? endOrderDate)
        {
            try
            {
                return partDal.GetCustomerMaterialStat(customer, beginOrderDate, endOrderDate);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "查询客户材料统计失败");
            }
        }
    }
}
