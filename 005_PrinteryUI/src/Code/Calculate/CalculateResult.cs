using System.Collections.Generic;

namespace Printery.UI.Code.Calculate
{
    /// <summary>
    /// 计算结果: the fee, the errors that stopped or spoiled it, and the steps taken.
    /// </summary>
    public class CalculateResult
    {
        public CalculateResult()
        {
            Errors = new List<string>();
            Logs = new List<string>();
        }

        public decimal Result { get; set; }

        public List<string> Errors { get; private set; }

        public List<string> Logs { get; private set; }
    }
}
