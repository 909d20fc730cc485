using Torravio.Common;

namespace Printery.Model
{
    /// <summary>
    /// Values are powers of two like flags, but without [Flags] a combined value has no label of
    /// its own.
    /// </summary>
    public enum PrintMode
    {
        /// <summary>
        /// 正反面
        /// </summary>
        [Enum("正反")]
        FaceBack = 0x0001,
        /// <summary>
        /// 自动鸳鸯
        /// </summary>
        [Enum("鸳鸯翻")]
        AutoBack = 0x0002,
        /// <summary>
        /// 单面
        /// </summary>
        [Enum("单面")]
        Single = 0x0004,
        /// <summary>
        /// 自动翻
        /// </summary>
        [Enum("自翻")]
        AutoPirate = 0x0008,
        /// <summary>
        /// 滚翻
        /// </summary>
        [Enum("滚翻")]
        ScrollPirate = 0x0010
    }
}
