/*
 * Prices lamination for one part. The sheet count from GetPaper goes through
 * FeeCalculateExtension.GetThousands and is multiplied by the price row whose OpenSize equals the
 * part's open size. The product is written into result along with a log line. FuMoConfig holds the
 * price rows and the base fee, and FuMoData holds the two-sided flag. GetDescribe uses ParseData
 * to turn the stored data string back into FuMoData, and the two Create methods return WPF
 * controls that carry this calculator.
 */
using System.Collections.Generic;
using System.Linq;
using Printery.Model;

namespace Printery.UI.Code.Calculate
{
    /// <summary>
    /// 覆膜: started thousands of net sheets × the price set for the part's open size, doubled
    /// for both sides, at least BaseFee.
    /// </summary>
    public class FuMoCalculator : PartArtCalculator<FuMoConfig, FuMoData>
    {
        protected override void Calculate(CalculateResult result, Processing p, Part part, FuMoConfig config, FuMoData data)
        {
            int thousands = FeeCalculateExtension.GetThousands(result, GetPaper(result, part));
            // FirstOrDefault takes the first row for the open size, so a second row with the same
            // size is never used; an empty OpenPrices list leads straight to the error below.
            FuMoOpenPriceConfig price = config.OpenPrices.FirstOrDefault(d => d.OpenSize == part.OpenSize);
            if (price == null)
            {
                result.Errors.Add("没找到相应开度的价格设置");
                // Returning here leaves Result as it was and skips the base fee, so a missing
                // price shows up as an error rather than as a bare base-fee charge.
                return;
            }
            // Example: 3 thousands at a price of 40 gives 120, and two-sided work turns that into
            // 240 before the base fee step.
            result.Result = thousands * price.Price;
            result.Logs.Add(string.Format("[千印价]{0}*[千张数]{1}={2}", price.Price, thousands, result.Result));
            if (data.IsDouble)
            {
                result.Result *= 2;
                result.Logs.Add("双面乘以2，" + result.Result);
            }
            // The base fee comes after the doubling, so the minimum is checked against the
            // two-sided total.
            FeeCalculateExtension.ApplyBaseFee(result, config.BaseFee);
        }

        public override string GetDescribe(string data)
        {
            return ((FuMoData)ParseData(data)).IsDouble ? "双面" : "";
        }

        public override BaseCalculateInputControl CreateInputControl()
        {
            return new FuMoInputControl() { Calculator = this };
        }

        public override BaseCalculateConfigControl CreateConfigControl()
        {
            return new FuMoConfigControl() { Calculator = this };
        }
    }

    public class FuMoConfig : ModelBase
    {
        public FuMoConfig()
        {
            OpenPrices = new List<FuMoOpenPriceConfig>();
        }

        decimal _baseFee; public decimal BaseFee { get => _baseFee; set => Set(ref _baseFee, value); }
        /// <summary>
        /// This is a plain List, so editing a row raises PropertyChanged on that row only, not on
        /// the config.
        /// </summary>
        public List<FuMoOpenPriceConfig> OpenPrices { get; set; }
    }

    public class FuMoOpenPriceConfig : ModelBase
    {
        int _openSize; public int OpenSize { get => _openSize; set => Set(ref _openSize, value); }
        decimal _price; public decimal Price { get => _price; set => Set(ref _price, value); }
    }

    public class FuMoData : ModelBase
    {
        bool _isDouble; public bool IsDouble { get => _isDouble; set => Set(ref _isDouble, value); }
    }
}
