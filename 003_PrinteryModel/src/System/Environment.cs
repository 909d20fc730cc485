/*
 * One system setting, held as a key and value string with a description; each setter goes through
 * ModelBase.Set.
 */
namespace Printery.Model.System
{
    /// <summary>
    /// 系统环境设置: a key and its value.
    /// </summary>
    public class Environment : ModelBase
    {
        string _key; public string Key { get => _key; set => Set(ref _key, value); }
        string _value; public string Value { get => _value; set => Set(ref _value, value); }
        string _describe; public string Describe { get => _describe; set => Set(ref _describe, value); }
    }
}
