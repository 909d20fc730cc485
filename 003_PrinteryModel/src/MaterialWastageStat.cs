using System;

namespace Printery.Model
{
    /// <summary>
    /// 材料损耗统计 of one day (or month).
    /// </summary>
    public class MaterialWastageStat
    {
        public DateTime Day { get; set; }
        public decimal PaperReject { get; set; }
        public decimal PSReject { get; set; }
        public decimal PSAmountReject { get; set; }
        public decimal Accessorial { get; set; }
    }
}
