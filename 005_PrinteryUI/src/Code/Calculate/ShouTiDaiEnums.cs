/*
 * Defines the ShouTiDai page type and cord type choices; each member's Enum attribute carries its
 * display text, and every value is set explicitly.
 */
using System;
using Torravio.Common;

namespace Printery.UI.Code.Calculate
{
    /// <summary>
    /// 首提袋成型方式
    /// </summary>
    public enum ShouTiDaiPageType
    {
        [Enum("单页成型")]
        OnePage = 0,
        [Enum("双页成型")]
        TwoPae = 1,
    }

    /// <summary>
    /// 首提袋绳子类型
    /// </summary>
    public enum ShouTiDaiCordType
    {
        [Enum("普通绳子")]
        General = 0,
        [Enum("纯绵绳子")]
        ChunMain = 1,
        [Enum("特殊绳子")]
        Special = 2,
    }
}
