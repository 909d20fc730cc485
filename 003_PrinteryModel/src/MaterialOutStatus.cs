using System;
using Torravio.Common;

namespace Printery.Model
{
	/// <summary>
	/// Flags values, so a movement may carry several states at once; zero means none of them.
	/// </summary>
	[Flags]
	public enum MaterialOutStatus
	{
        /// <summary>
        /// 锁定
        /// </summary>
        [Enum("已锁定")]
        Locked = 0x0001,
        /// <summary>
        /// 已使用
        /// </summary>
        [Enum("已使用")]
        Used = 0x0002,
        /// <summary>
        /// 撤销
        /// </summary>
        [Enum("已撤消")]
        Cancelled = 0x0004
	}
}
