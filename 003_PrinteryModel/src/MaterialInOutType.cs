using Torravio.Common;

namespace Printery.Model
{
	/// <summary>
	/// In is zero, so a default or unset value reads as stock coming in.
	/// </summary>
	public enum MaterialInOutType
	{
        /// <summary>
        /// 入库
        /// </summary>
        [Enum("入库")]
        In = 0,
        /// <summary>
        /// 出库
        /// </summary>
        [Enum("出库")]
        Out
	}
}
