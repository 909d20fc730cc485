using Torravio.Common;

namespace Printery.Model
{
    /// <summary>
    /// 往来单位的付款方式. Only the zero member is known, so an unset mode reads back as defined.
    /// </summary>
    public enum ComradePayMode
    {
        [Enum("未设置")]
        None = 0
    }
}
