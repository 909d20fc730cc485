/*
 * KnowWay choices with display text in Enum attributes, numbered implicitly from 0 in declaration
 * order.
 */
using System;
using Torravio.Common;

namespace Printery.UI.Code.Statistics
{
    /// <summary>
    /// 知道本店方式
    /// </summary>
    public enum KnowWay
    {
        [Enum("朋友介绍")]
        Firend,
        [Enum("官方网站")]
        Site,
        [Enum("下载网站")]
        DownSite,
        [Enum("其它")]
        Other,
    }
}
