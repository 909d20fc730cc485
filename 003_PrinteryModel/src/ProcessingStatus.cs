using System;
using Torravio.Common;

namespace Printery.Model
{
    /// <summary>
    /// 加工的状态
    /// </summary>
    [Flags]
    public enum ProcessingStatus
    {
        /// <summary>
        /// 已创建
        /// </summary>
        [Enum("已创建")]
        Created = 0x0001,
        /// <summary>
        /// 已加工
        /// </summary>
        [Enum("已加工")]
        Processed = 0x0002,
        /// <summary>
        /// 已送货
        /// </summary>
        [Enum("已送货")]
        Delived = 0x0004,
        /// <summary>
        /// 已撤消
        /// </summary>
        [Enum("已撤消")]
        Cancelled = 0x0008,
        /// <summary>
        /// 已接单
        /// </summary>
        [Enum("已接单")]
        Accepted = 0x0010,
        /// <summary>
        /// 制作中
        /// </summary>
        [Enum("制作中")]
        Producing = 0x0020,
        /// <summary>
        /// 其他
        /// </summary>
        [Enum("其他")]
        Other = 0x0040
    }
}
