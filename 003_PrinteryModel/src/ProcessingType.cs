using Torravio.Common;

namespace Printery.Model
{
    /// <summary>
    /// Explicit values fix each kind's number; Processing is zero and so is the default.
    /// </summary>
    public enum ProcessingType
    {
        /// <summary>
        /// 施工单
        /// </summary>
        [Enum("施工单")]
        Processing = 0,
        /// <summary>
        /// 模板
        /// </summary>
        [Enum("模板")]
        Templet = 1,
        /// <summary>
        /// 报价单
        /// </summary>
        [Enum("报价单")]
        Order = 2
    }
}
