using System.Collections.ObjectModel;
using Printery.Model;

namespace Printery.UI.Code.Calculate
{
    /// <summary>
    /// 印刷费用规则, stored as XML in PrintFeeCalculate.Config and edited by PrintFeeConfigControl.
    /// Per colour, a ladder step that covers the sheet count gives a fixed fee, otherwise started
    /// thousands × KilloPrice (KilloOverSizePrice for oversize parts); gold/silver adds
    /// KilloOtherColorPrice per thousand. IsAddMode adds BaseFee, otherwise BaseFee is the minimum.
    /// </summary>
    public class PrintFeeConfig : ModelBase
    {
        public PrintFeeConfig()
        {
            LadderFee = new ObservableCollection<PrintLadderFeeConfig>();
        }

        decimal _baseFee; public decimal BaseFee { get => _baseFee; set => Set(ref _baseFee, value); }
        bool _isAddMode; public bool IsAddMode { get => _isAddMode; set => Set(ref _isAddMode, value); }
        decimal _killoPrice; public decimal KilloPrice { get => _killoPrice; set => Set(ref _killoPrice, value); }
        decimal _killoOverSizePrice; public decimal KilloOverSizePrice { get => _killoOverSizePrice; set => Set(ref _killoOverSizePrice, value); }
        decimal _killoOtherColorPrice; public decimal KilloOtherColorPrice { get => _killoOtherColorPrice; set => Set(ref _killoOtherColorPrice, value); }
        public ObservableCollection<PrintLadderFeeConfig> LadderFee { get; set; }
    }

    /// <summary>
    /// 阶梯价: up to Papers sheets, each colour costs Price.
    /// </summary>
    public class PrintLadderFeeConfig : ModelBase
    {
        int _papers; public int Papers { get => _papers; set => Set(ref _papers, value); }
        decimal _price; public decimal Price { get => _price; set => Set(ref _price, value); }
    }
}
