/*
 * Holds one trading partner's contact data, fee ratios, modes and expenditure as a bindable
 * record. Every setter goes through ModelBase.Set, so PropertyChanged fires only when a value
 * really changes.
 */
namespace Printery.Model
{
    /// <summary>
    /// 往来单位: a customer, supplier or outside processor (Type is a flags set).
    /// </summary>
    public class Comrade : ModelBase
    {
        /// <summary>
        /// A new partner starts at ConsignMode.Self. The other fields keep their type defaults
        /// until set: 0 for numbers, null for strings, and the zero value for Type.
        /// </summary>
        public Comrade()
        {
            ConsignMode = ConsignMode.Self;
        }

        int _comradeID; public int ComradeID { get => _comradeID; set => Set(ref _comradeID, value); }
        int _materialFeeRatio; public int MaterialFeeRatio { get => _materialFeeRatio; set => Set(ref _materialFeeRatio, value); }
        int _feeRatio; public int FeeRatio { get => _feeRatio; set => Set(ref _feeRatio, value); }
        string _name; public string Name { get => _name; set => Set(ref _name, value); }
        string _address; public string Address { get => _address; set => Set(ref _address, value); }
        string _linkman; public string Linkman { get => _linkman; set => Set(ref _linkman, value); }
        string _tel; public string Tel { get => _tel; set => Set(ref _tel, value); }
        string _otherLink; public string OtherLink { get => _otherLink; set => Set(ref _otherLink, value); }
        string _email; public string Email { get => _email; set => Set(ref _email, value); }
        /// <summary>
        /// Type can combine several flags, so test one flag with a bitwise AND or HasFlag rather
        /// than ==. A partner holding two flags fails an equality test against either single flag.
        /// </summary>
        ComradeType _type; public ComradeType Type { get => _type; set => Set(ref _type, value); }
        ComradePayMode _payMode; public ComradePayMode PayMode { get => _payMode; set => Set(ref _payMode, value); }
        decimal _expenditure; public decimal Expenditure { get => _expenditure; set => Set(ref _expenditure, value); }
        ConsignMode _consignMode; public ConsignMode ConsignMode { get => _consignMode; set => Set(ref _consignMode, value); }
    }
}
