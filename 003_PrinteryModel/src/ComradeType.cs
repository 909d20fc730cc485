using System;
using Torravio.Common;

namespace Printery.Model
{
    /// <summary>
    /// Flags: one partner can be customer, supplier and outside processor at once, so test
    /// membership with bitwise AND.
    /// </summary>
    [Flags]
    public enum ComradeType
    {
        /// <summary>
        /// 客户
        /// </summary>
        [Enum("客户")]
        Customer = 0x0001,
        /// <summary>
        /// 供应商
        /// </summary>
        [Enum("供应商")]
        Supplier = 0x0002,
        /// <summary>
        /// 外协加工
        /// </summary>
        [Enum("外协单位")]
        Factory = 0x0004
    }
}
