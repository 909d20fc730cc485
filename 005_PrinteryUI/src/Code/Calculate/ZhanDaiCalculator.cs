/*
 * Prices bag gluing from a unit price the user enters. That price is multiplied by the finished
 * quantity p.Amount, the user's plate fee is added when HasGangDaoBan is set, and then the base
 * fee step is applied. The config holds only BaseFee, while the price and the plate fee live in
 * ZhanDaiData; GetDescribe shows the unit price.
 */
using Printery.Model;

namespace Printery.UI.Code.Calculate
{
    /// <summary>
    /// 粘袋: the price entered × the finished quantity, plus the die-cut plate fee when its box is
    /// ticked, at least BaseFee.
    /// </summary>
    public class ZhanDaiCalculator : PostProcessCalculator<ZhanDaiConfig, ZhanDaiData>
    {
        protected override void Calculate(CalculateResult result, Processing p, ZhanDaiConfig config, ZhanDaiData data)
        {
            // The plate fee counts only while the box is ticked; an amount typed with the box
            // cleared is ignored.
            decimal gangDaoBanFee = data.HasGangDaoBan ? data.GangDaoBanFee : 0;
            // Example: 0.1 × 3000 + 100 = 400, and this total is what the base fee step then
            // checks.
            result.Result = data.Price * p.Amount + gangDaoBanFee;
            result.Logs.Add(string.Format("[单价]{0}*[成品数量]{1}+[钢刀版费]{2}={3}", data.Price, p.Amount, gangDaoBanFee, result.Result));
            FeeCalculateExtension.ApplyBaseFee(result, config.BaseFee);
        }

        public override string GetDescribe(string data)
        {
            return "单价" + ((ZhanDaiData)ParseData(data)).Price;
        }

        public override BaseCalculateInputControl CreateInputControl()
        {
            return new ZhanDaiInputControl() { Calculator = this };
        }

        public override BaseCalculateConfigControl CreateConfigControl()
        {
            return new ZhanDaiConfigControl() { Calculator = this };
        }
    }

    public class ZhanDaiConfig : ModelBase
    {
        decimal _baseFee; public decimal BaseFee { get => _baseFee; set => Set(ref _baseFee, value); }
    }

    public class ZhanDaiData : ModelBase
    {
        decimal _price; public decimal Price { get => _price; set => Set(ref _price, value); }
        decimal _gangDaoBanFee; public decimal GangDaoBanFee { get => _gangDaoBanFee; set => Set(ref _gangDaoBanFee, value); }
        bool _hasGangDaoBan; public bool HasGangDaoBan { get => _hasGangDaoBan; set => Set(ref _hasGangDaoBan, value); }
    }
}
