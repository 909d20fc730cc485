/*
 * String helpers. Join returns defaultValue for a null or empty array, and otherwise the values
 * joined, so [1, 2, 3] with "," gives "1,2,3".
 */
namespace Torravio.Common
{
    public static class StringUtils
    {
        /// <summary>
        /// 用分隔符连接数组，数组为空时返回defaultValue
        /// </summary>
        public static string Join(int[] values, string separator, string defaultValue)
        {
            if (values == null || values.Length == 0) return defaultValue;
            return string.Join(separator, values);
        }
    }
}
