using System;

namespace Printery.Model
{
    /// <summary>
    /// Amount and fees of the jobs of one day (or month).
    /// </summary>
    public class ProcessingDaySortedStat
    {
        public DateTime Day { get; set; }
        public int Amount { get; set; }
        public decimal Fee { get; set; }
        public decimal BargainFee { get; set; }
    }
}
