using Torravio.Common;

namespace Printery.Model
{
	/// <summary>
	/// Starts at 1, so Film is 2 and zero names no type.
	/// </summary>
	public enum TempletType
	{
        /// <summary>
        /// 印版
        /// </summary>
        [Enum("印版")]
        PrintPlate = 1,
        /// <summary>
        /// 菲林
        /// </summary>
        [Enum("菲林")]
        Film
	}
}
