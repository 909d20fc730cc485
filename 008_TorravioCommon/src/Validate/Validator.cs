/*
 * Base for validators. Reads values through a static IValueGetter that all instances share, and
 * returns null while no getter is set.
 */
namespace Torravio.Common.Validate
{
    /// <summary>
    /// 校验器的基类：经由getter读取要校验的值
    /// </summary>
    public class Validator
    {
        /// <summary>
        /// Static and shared by every validator, so assigning it affects all instances.
        /// </summary>
        protected static IValueGetter getter;

        public string GetValue(string name)
        {
            return getter == null ? null : getter.GetValue(name);
        }

        public string[] GetValues(string name)
        {
            return getter == null ? null : getter.GetValues(name);
        }
    }
}
