/*
 * Holds one print art applied to a part: which art, its calculator input, the computed and final
 * fees, an error flag and a log. Setters go through ModelBase.Set, and no field is derived from
 * another.
 */
namespace Printery.Model
{
    /// <summary>
    /// 部件的印艺: Art is a PrintArts id, Data the calculator input (XML).
    /// </summary>
    public class PartArt : ModelBase
    {
        int _partArtID; public int PartArtID { get => _partArtID; set => Set(ref _partArtID, value); }
        int _part; public int Part { get => _part; set => Set(ref _part, value); }
        int _art; public int Art { get => _art; set => Set(ref _art, value); }
        /// <summary>
        /// IsBack is stored separately from which of Part.PrintArts or Part.BackPrintArts holds
        /// this item; nothing keeps the two in step.
        /// </summary>
        bool _isBack; public bool IsBack { get => _isBack; set => Set(ref _isBack, value); }
        bool _hasError; public bool HasError { get => _hasError; set => Set(ref _hasError, value); }
        string _data; public string Data { get => _data; set => Set(ref _data, value); }
        string _finalFeeRemark; public string FinalFeeRemark { get => _finalFeeRemark; set => Set(ref _finalFeeRemark, value); }
        string _calculateLog; public string CalculateLog { get => _calculateLog; set => Set(ref _calculateLog, value); }
        decimal _fee; public decimal Fee { get => _fee; set => Set(ref _fee, value); }
        decimal _finalFee; public decimal FinalFee { get => _finalFee; set => Set(ref _finalFee, value); }
    }
}
