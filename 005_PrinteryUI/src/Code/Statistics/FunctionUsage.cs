/*
 * Serializable record of one function's use, linking a usage and a function with begin and end
 * times.
 */
using System;

namespace Printery.UI.Code.Statistics
{
    [Serializable]
    public class FunctionUsage
    {
        public int FunctionUsageID { get; set; }
        public int UsageID { get; set; }
        public int FunctionID { get; set; }
        public DateTime BeginTime { get; set; }
        public DateTime EndTime { get; set; }
    }
}
