/*
 * Describes one print machine by name and description. BuyDate is nullable, so an unset purchase
 * date reads null rather than DateTime.MinValue.
 */
using System;

namespace Printery.Model
{
    /// <summary>
    /// 印刷机台
    /// </summary>
    public class PrintMachine : ModelBase
    {
        int _printMachineID; public int PrintMachineID { get => _printMachineID; set => Set(ref _printMachineID, value); }
        string _name; public string Name { get => _name; set => Set(ref _name, value); }
        string _describe; public string Describe { get => _describe; set => Set(ref _describe, value); }
        DateTime? _buyDate; public DateTime? BuyDate { get => _buyDate; set => Set(ref _buyDate, value); }
    }
}
