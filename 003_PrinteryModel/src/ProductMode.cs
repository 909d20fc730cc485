using Torravio.Common;

namespace Printery.Model
{
    /// <summary>
    /// Product is zero, so an unset mode reads as finished product.
    /// </summary>
    public enum ProductMode
    {
        /// <summary>
        /// 成品
        /// </summary>
        [Enum("成品")]
        Product = 0,
        /// <summary>
        /// 印张
        /// </summary>
        [Enum("印张")]
        Papers
    }
}
