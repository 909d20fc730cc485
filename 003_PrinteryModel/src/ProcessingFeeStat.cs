/*
 * A plain record with no change notification, unlike the ModelBase classes: one customer id and
 * decimal fee totals, most of them paired as a calculated fee and its Final counterpart.
 */
namespace Printery.Model
{
    /// <summary>
    /// 施工单费用统计 per customer.
    /// </summary>
    public class ProcessingFeeStat
    {
        public int Customer { get; set; }
        public decimal MaterialsFee { get; set; }
        public decimal FinalMaterialsFee { get; set; }
        public decimal TempletFee { get; set; }
        public decimal FinalTempletFee { get; set; }
        public decimal PrintFee { get; set; }
        public decimal FinalPrintFee { get; set; }
        public decimal ArtFee { get; set; }
        public decimal FinalArtFee { get; set; }
        public decimal PostProcessFee { get; set; }
        public decimal FinalPostProcessFee { get; set; }
        public decimal Fee { get; set; }
        public decimal FinalFee { get; set; }
        public decimal BargainFee { get; set; }
        public decimal PreFee { get; set; }
        public decimal ConsignFee { get; set; }
    }
}
