/*
 * Lists open-size specifications, each with a display label; Special is zero, so it is the default
 * value.
 */
using Torravio.Common;

namespace Printery.Model
{
	public enum OpenSizeSpec
	{
        [Enum("特规")]
        Special = 0,
        [Enum("正度")]
        Normal = 0x0001,
        [Enum("大度")]
        Big = 0x0002
	}
}
