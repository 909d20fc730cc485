/*
 * Stores one print-fee configuration row keyed by customer and machine ids. Nothing here parses
 * Config or picks a row for a given machine and customer pair.
 */
namespace Printery.Model
{
    /// <summary>
    /// 印刷费计算规则 per machine and customer (0 = default); Config is XML.
    /// </summary>
    public class PrintFeeCalculate : ModelBase
    {
        int _printFeeCalculateID; public int PrintFeeCalculateID { get => _printFeeCalculateID; set => Set(ref _printFeeCalculateID, value); }
        int _customer; public int Customer { get => _customer; set => Set(ref _customer, value); }
        int _printMachine; public int PrintMachine { get => _printMachine; set => Set(ref _printMachine, value); }
        string _config; public string Config { get => _config; set => Set(ref _config, value); }
    }
}
