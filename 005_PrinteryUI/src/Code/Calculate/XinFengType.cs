/*
 * Lists XinFeng types, each with display text in its Enum attribute and an explicit value; the
 * numbers skip 2, and Other is set apart at 9999.
 */
using System;
using Torravio.Common;

namespace Printery.UI.Code.Calculate
{
    /// <summary>
    /// 信封类型
    /// </summary>
    public enum XinFengType
    {
        [Enum("国内5号")]
        Home5 = 0,
        [Enum("国内6号")]
        Home6 = 1,
        [Enum("国内7号")]
        Home7 = 3,
        [Enum("国内9号")]
        Home9 = 4,
        [Enum("国际5号")]
        International5 = 5,
        [Enum("国际6号")]
        International6 = 6,
        [Enum("国际7号")]
        International7 = 7,
        [Enum("国际9号")]
        International9 = 8,
        [Enum("其它型号")]
        Other = 9999
    }
}
