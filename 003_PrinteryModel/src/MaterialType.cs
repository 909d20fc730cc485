using Torravio.Common;

namespace Printery.Model
{
	/// <summary>
	/// Paper is zero, so a default value reads as paper.
	/// </summary>
	public enum MaterialType
	{
        /// <summary>
        /// 纸张
        /// </summary>
        [Enum("纸")]
        Paper = 0,
        /// <summary>
        /// PS版
        /// </summary>
        [Enum("PS版")]
        PS,
        /// <summary>
        /// 辅材
        /// </summary>
        [Enum("辅材")]
        Accessorial
	}
}
