/*
 * Stores one print-art calculation row keyed by machine, customer and print-art ids. The PrintArts
 * property is an int id, not a PrintArts object, and Config stays an unparsed string.
 */
namespace Printery.Model
{
    /// <summary>
    /// 印艺计算规则 per machine, customer and print art (0 = default); Config is XML.
    /// </summary>
    public class PrintArtsCalculate : ModelBase
    {
        int _printArtsCalculateID; public int PrintArtsCalculateID { get => _printArtsCalculateID; set => Set(ref _printArtsCalculateID, value); }
        int _printMachine; public int PrintMachine { get => _printMachine; set => Set(ref _printMachine, value); }
        int _customer; public int Customer { get => _customer; set => Set(ref _customer, value); }
        int _printArts; public int PrintArts { get => _printArts; set => Set(ref _printArts, value); }
        string _config; public string Config { get => _config; set => Set(ref _config, value); }
    }
}
