/*
 * Holds one post-process step: the type id, the owning Processing id, the calculator input,
 * computed and final fees, an error flag and a log, all set through ModelBase.Set.
 */
namespace Printery.Model
{
    /// <summary>
    /// 施工单的后加工: PostProcessType is a PostProcessType id, Data the calculator input (XML).
    /// </summary>
    public class PostProcess : ModelBase
    {
        int _postProcessID; public int PostProcessID { get => _postProcessID; set => Set(ref _postProcessID, value); }
        int _postProcessType; public int PostProcessType { get => _postProcessType; set => Set(ref _postProcessType, value); }
        int _processing; public int Processing { get => _processing; set => Set(ref _processing, value); }
        /// <summary>
        /// Fee and FinalFee are stored independently, so assigning one never changes the other.
        /// Nothing here adds them into Processing.PostProcessFee.
        /// </summary>
        decimal _fee; public decimal Fee { get => _fee; set => Set(ref _fee, value); }
        decimal _finalFee; public decimal FinalFee { get => _finalFee; set => Set(ref _finalFee, value); }
        string _data; public string Data { get => _data; set => Set(ref _data, value); }
        string _finalFeeRemark; public string FinalFeeRemark { get => _finalFeeRemark; set => Set(ref _finalFeeRemark, value); }
        string _calculateLog; public string CalculateLog { get => _calculateLog; set => Set(ref _calculateLog, value); }
        bool _hasError; public bool HasError { get => _hasError; set => Set(ref _hasError, value); }
    }
}
