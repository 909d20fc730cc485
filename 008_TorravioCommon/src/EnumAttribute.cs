/*
 * Attribute placed on an enum member to give it a display name, which EnumUtils.GetName reads.
 */
using System;

namespace Torravio.Common
{
    /// <summary>
    /// 枚举成员的显示名称
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class EnumAttribute : Attribute
    {
        public EnumAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}
