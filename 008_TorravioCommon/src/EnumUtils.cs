/*
 * Helpers for enums. GetName turns a value into its EnumAttribute name or falls back to ToString.
 * GetValues splits a Flags value into its set members. HasFlagsAttribute tells whether a type is
 * declared with Flags.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Torravio.Common
{
    public static class EnumUtils
    {
        /// <summary>
        /// 取得枚举成员的显示名称（EnumAttribute），没有时返回成员名
        /// </summary>
        public static string GetName(Enum value)
        {
            if (value == null) return "";
            // A combined flags value or an undefined number has no field of that name, so such
            // values return ToString unchanged.
            FieldInfo field = value.GetType().GetField(value.ToString());
            if (field == null) return value.ToString();
            EnumAttribute attr = (EnumAttribute)Attribute.GetCustomAttribute(field, typeof(EnumAttribute));
            return attr == null ? value.ToString() : attr.Name;
        }

        /// <summary>
        /// 将Flags枚举值拆分为其中置位的各个成员
        /// </summary>
        public static T[] GetValues<T>(this Enum flags)
        {
            List<T> list = new List<T>();
            if (flags == null) return list.ToArray();
            // With members 1, 2 and 4, flags 5 yields 1 and 4. A member of 0 is never returned,
            // because v must be nonzero.
            long bits = Convert.ToInt64(flags);
            foreach (T value in Enum.GetValues(typeof(T)))
            {
                long v = Convert.ToInt64(value);
                if (v != 0 && (bits & v) == v) list.Add(value);
            }
            return list.ToArray();
        }

        public static bool HasFlagsAttribute(Type type)
        {
            // Only the type's own declaration is checked, because inherit is false.
            return type.IsDefined(typeof(FlagsAttribute), false);
        }
    }
}
