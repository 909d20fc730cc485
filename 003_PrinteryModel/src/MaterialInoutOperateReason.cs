using Torravio.Common;

namespace Printery.Model
{
	/// <summary>
	/// Wastage is zero, so an unset reason reads as production consumption.
	/// </summary>
	public enum MaterialInoutOperateReason
	{
        /// <summary>
        /// 正常消耗出库
        /// </summary>
        [Enum("生产消耗")]
        Wastage,
        /// <summary>
        /// 盘存冲消
        /// </summary>
        [Enum("盘存冲消")]
        TakeStock,
        /// <summary>
        /// 额外领料
        /// </summary>
        [Enum("额外领料")]
        Draw
	}
}
