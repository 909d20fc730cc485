namespace Torravio.Common.Web
{
    /// <summary>
    /// Kinds of messages shown on web pages. The numeric values are fixed explicitly.
    /// </summary>
    enum MessageType
    {
        /// <summary>
        /// 信息
        /// </summary>
        Info = 0,
        /// <summary>
        /// 错误
        /// </summary>
        Error = 1,
        /// <summary>
        /// 成功
        /// </summary>
        Success = 2,
        /// <summary>
        /// 提示
        /// </summary>
        Confirm = 3
    }
}
