/*
 * Carries one row of daily counts and totals as plain auto-properties. Unlike the ModelBase
 * entities, it raises no PropertyChanged and has no Clone, so a bound view sees changes only when
 * the row is replaced.
 */
using System;

namespace Printery.Model
{
    /// <summary>
    /// 施工单日统计: orders, finished and delivered jobs of one day (or month).
    /// </summary>
    public class ProcessingDayStat
    {
        /// <summary>
        /// Date reads DateTime.MinValue until set.
        /// </summary>
        public DateTime Date { get; set; }
        public int OrderAmount { get; set; }
        public int FinishAmount { get; set; }
        public int ConsignAmount { get; set; }
        public decimal OrderFee { get; set; }
        public decimal BargainFee { get; set; }
        public decimal FinishFee { get; set; }
        public decimal ConsignFee { get; set; }
        public decimal PaperReject { get; set; }
        public decimal PSReject { get; set; }
        public decimal PSAmountReject { get; set; }
        public decimal Accessorial { get; set; }
    }
}
