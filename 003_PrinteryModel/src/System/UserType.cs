using Torravio.Common;

namespace Printery.Model.System
{
    /// <summary>
    /// Starts at 1, so Staff is 2 and zero names no user type.
    /// </summary>
    public enum UserType
    {
        /// <summary>
        /// 管理员
        /// </summary>
        [Enum("管理员")]
        Manager = 1,
        /// <summary>
        /// 职员
        /// </summary>
        [Enum("职员")]
        Staff
    }
}
