/*
 * Pairs a machine id and a print mode with an expression string. PrintMode is an int here while
 * Part.PrintMode is the PrintMode enum, so matching them needs a cast, and Expression is not
 * evaluated here.
 */
namespace Printery.Model
{
    /// <summary>
    /// 印刷方式计算表达式 per machine and print mode.
    /// </summary>
    public class PrintModeCalculate : ModelBase
    {
        int _printModeCalculateID; public int PrintModeCalculateID { get => _printModeCalculateID; set => Set(ref _printModeCalculateID, value); }
        int _printMachine; public int PrintMachine { get => _printMachine; set => Set(ref _printMachine, value); }
        int _printMode; public int PrintMode { get => _printMode; set => Set(ref _printMode, value); }
        string _expression; public string Expression { get => _expression; set => Set(ref _expression, value); }
    }
}
