using System;
using System.ComponentModel;
using System.Reflection;

namespace Printery.Common.Validation
{
    /// <summary>
    /// Marks a property that must not be empty; Message is the error shown.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class RequireRuleAttribute : Attribute
    {
        public string Message { get; set; }
    }

    /// <summary>
    /// A model whose properties are checked by their rule attributes. Through IDataErrorInfo a
    /// binding with ValidatesOnDataErrors shows the message of a broken rule.
    /// </summary>
    public abstract class ValidatableModel : IDataErrorInfo
    {
        public string Error
        {
            get { return null; }
        }

        public string this[string columnName]
        {
            get
            {
                PropertyInfo property = GetType().GetProperty(columnName);
                RequireRuleAttribute rule = property == null ? null : (RequireRuleAttribute)Attribute.GetCustomAttribute(property, typeof(RequireRuleAttribute));
                if (rule != null && string.IsNullOrEmpty(Convert.ToString(property.GetValue(this, null))))
                    return rule.Message;
                return null;
            }
        }
    }
}
