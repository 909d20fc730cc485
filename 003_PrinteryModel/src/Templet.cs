/*
 * One plate or film line of a Part within a Processing: how many front and back plates, whether
 * the customer supplies them, and the calculated fee with its log and error flag, all set through
 * ModelBase.Set.
 */
namespace Printery.Model
{
    /// <summary>
    /// 版房: the plate or film job of a part; Factory is a Comrade id.
    /// </summary>
    public class Templet : ModelBase
    {
        /// <summary>
        /// Same default type as a new TempletCalculate.
        /// </summary>
        public Templet()
        {
            TempletType = TempletType.PrintPlate;
        }

        int _templetID; public int TempletID { get => _templetID; set => Set(ref _templetID, value); }
        int _processing; public int Processing { get => _processing; set => Set(ref _processing, value); }
        int _part; public int Part { get => _part; set => Set(ref _part, value); }
        /// <summary>
        /// CalculateTempletFee charges ObverseAmount + ReverseAmount plates: 4 front and 4 back at
        /// 30 each gives 240.
        /// </summary>
        int _obverseAmount; public int ObverseAmount { get => _obverseAmount; set => Set(ref _obverseAmount, value); }
        int _reverseAmount; public int ReverseAmount { get => _reverseAmount; set => Set(ref _reverseAmount, value); }
        int _factory; public int Factory { get => _factory; set => Set(ref _factory, value); }
        TempletType _templetType; public TempletType TempletType { get => _templetType; set => Set(ref _templetType, value); }
        /// <summary>
        /// When true, the rule's CustomerPrice is charged instead of Price.
        /// </summary>
        bool _isCustomer; public bool IsCustomer { get => _isCustomer; set => Set(ref _isCustomer, value); }
        bool _hasError; public bool HasError { get => _hasError; set => Set(ref _hasError, value); }
        string _remark; public string Remark { get => _remark; set => Set(ref _remark, value); }
        string _finalFeeRemark; public string FinalFeeRemark { get => _finalFeeRemark; set => Set(ref _finalFeeRemark, value); }
        /// <summary>
        /// The calculation's log lines followed by its errors, one per line.
        /// </summary>
        string _calculateLog; public string CalculateLog { get => _calculateLog; set => Set(ref _calculateLog, value); }
        decimal _fee; public decimal Fee { get => _fee; set => Set(ref _fee, value); }
        /// <summary>
        /// Set to Fee rounded on each recalculation, overwriting any earlier value;
        /// Part.FinalTempletFee sums these.
        /// </summary>
        decimal _finalFee; public decimal FinalFee { get => _finalFee; set => Set(ref _finalFee, value); }
    }
}
