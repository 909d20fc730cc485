/*
 * Stores one configuration row for post-process calculation, keyed by machine, post-process type
 * and customer ids. Nothing in the class parses Config or checks that a key triple is unique.
 */
namespace Printery.Model
{
    /// <summary>
    /// 后加工计算规则 per machine, customer and post-process type (0 = default); Config is XML.
    /// </summary>
    public class PostProcessCalculate : ModelBase
    {
        int _postProcessCalculateID; public int PostProcessCalculateID { get => _postProcessCalculateID; set => Set(ref _postProcessCalculateID, value); }
        int _printMachine; public int PrintMachine { get => _printMachine; set => Set(ref _printMachine, value); }
        int _postProcessType; public int PostProcessType { get => _postProcessType; set => Set(ref _postProcessType, value); }
        int _customer; public int Customer { get => _customer; set => Set(ref _customer, value); }
        string _config; public string Config { get => _config; set => Set(ref _config, value); }
    }
}
