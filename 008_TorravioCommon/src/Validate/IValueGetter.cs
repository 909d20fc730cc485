/*
 * Reads request values by name, returning one value or all values given for that name.
 */
namespace Torravio.Common.Validate
{
    /// <summary>
    /// 按名称取值
    /// </summary>
    public interface IValueGetter
    {
        string GetValue(string name);

        string[] GetValues(string name);
    }
}
