using Torravio.Common;

namespace Printery.Model
{
    /// <summary>
    /// Values start at 1 and are not flags; zero names no delivery method, so an unset field is
    /// undefined.
    /// </summary>
    public enum ConsignMode
    {
        /// <summary>
        /// 自提
        /// </summary>
        [Enum("自提")]
        Self = 0x0001,
        /// <summary>
        /// 送货
        /// </summary>
        [Enum("送货")]
        Delive = 0x0002,
        /// <summary>
        /// 客运
        /// </summary>
        [Enum("客运")]
        Bus = 0x0003,
        /// <summary>
        /// 货运
        /// </summary>
        [Enum("货运")]
        Transfer = 0x0004
    }
}
