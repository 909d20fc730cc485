/*
 * A plate price rule; FindRule looks it up by type, machine and customer, trying the exact pair,
 * then customer 0, then machine 0 as well.
 */
namespace Printery.Model
{
    /// <summary>
    /// 版房价格 per machine, customer and templet type (0 = default).
    /// </summary>
    public class TempletCalculate : ModelBase
    {
        public TempletCalculate()
        {
            TempletType = TempletType.PrintPlate;
        }

        int _templetCalculateID; public int TempletCalculateID { get => _templetCalculateID; set => Set(ref _templetCalculateID, value); }
        int _printMachine; public int PrintMachine { get => _printMachine; set => Set(ref _printMachine, value); }
        int _customer; public int Customer { get => _customer; set => Set(ref _customer, value); }
        TempletType _templetType; public TempletType TempletType { get => _templetType; set => Set(ref _templetType, value); }
        /// <summary>
        /// Price is charged for plates the shop makes, and CustomerPrice when Templet.IsCustomer is
        /// set.
        /// </summary>
        decimal _price; public decimal Price { get => _price; set => Set(ref _price, value); }
        decimal _customerPrice; public decimal CustomerPrice { get => _customerPrice; set => Set(ref _customerPrice, value); }
    }
}
