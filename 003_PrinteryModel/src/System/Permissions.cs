using System;
using Torravio.Common;

namespace Printery.Model.System
{
    /// <summary>
    /// 权限列表
    /// </summary>
    [Flags]
    public enum Permissions : long
    {
        /// <summary>
        /// 材料管理
        /// </summary>
        [Enum("材料管理")]
        Materials = 1,
        /// <summary>
        /// 创建施工单
        /// </summary>
        [Enum("创建施工单")]
        Processing = 2,
        /// <summary>
        /// 施工单的完工确认
        /// </summary>
        [Enum("施工单完工")]
        ProcessingFinsih = 4,
        /// <summary>
        /// 施工单的交货确认
        /// </summary>
        [Enum("施工单交货")]
        ProcessingDelived = 8,
        /// <summary>
        /// 费用计算
        /// </summary>
        [Enum("费用计算设置")]
        FeeConfig = 16,
        /// <summary>
        /// 用户管理
        /// </summary>
        [Enum("用户管理")]
        UserManager = 32,
        /// <summary>
        /// 往来单位管理
        /// </summary>
        [Enum("往来单位管理")]
        ComradeManager = 64,
        /// <summary>
        /// 机台管理
        /// </summary>
        [Enum("机台管理")]
        MachineManager = 128,
        /// <summary>
        /// 系统设置
        /// </summary>
        [Enum("系统设置")]
        SystemConfig = 256,
        /// <summary>
        /// 版房查询
        /// </summary>
        [Enum("版房查询")]
        TempletQuery = 512,
        /// <summary>
        /// 施工单统计
        /// </summary>
        [Enum("施工单统计")]
        ProcessingStat = 1024,
        /// <summary>
        /// 材料统计
        /// </summary>
        [Enum("材料统计")]
        MaterialStat = 2048,
        #region 施工单的添加删除杂项设置功能
        /// <summary>
        /// 施工单管理
        /// </summary>
        [Enum("施工单管理")]
        ProcessingManager = 4096,
        /// <summary>
        /// 施工单查询
        /// </summary>
        [Enum("施工单查询")]
        ProcessingQuery = 8192,
        #endregion
        /// <summary>
        /// 开度管理
        /// </summary>
        [Enum("开度管理")]
        OpenSizeManager = 16384,
    }
}
