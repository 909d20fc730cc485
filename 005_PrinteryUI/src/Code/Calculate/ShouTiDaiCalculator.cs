/*
 * Prices handbags from the finished quantity of the processing step. A page price chosen by
 * PageType and a cord price chosen by CordType are added together and multiplied by p.Amount. The
 * plate fee from the config is then added once, and the base fee is applied last. ShouTiDaiConfig
 * holds every price, and ShouTiDaiData holds the two choices the user makes; GetDescribe shows
 * both choices by their enum names.
 */
using Printery.Model;

namespace Printery.UI.Code.Calculate
{
    /// <summary>
    /// 手提袋: (the one- or two-page forming price + the cord price) × the finished quantity +
    /// the die-cut plate fee, at least BaseFee; a special cord is not priced.
    /// </summary>
    public class ShouTiDaiCalculator : PostProcessCalculator<ShouTiDaiConfig, ShouTiDaiData>
    {
        protected override void Calculate(CalculateResult result, Processing p, ShouTiDaiConfig config, ShouTiDaiData data)
        {
            // Any PageType other than OnePage takes the two-page price.
            decimal pagePrice = data.PageType == ShouTiDaiPageType.OnePage ? config.OnePagePrice : config.TwoPagePrice;
            // Any cord type other than General or ChunMain falls through to a cord price of 0.
            decimal cordPrice = data.CordType == ShouTiDaiCordType.General ? config.GeneralCordPrice
                : data.CordType == ShouTiDaiCordType.ChunMain ? config.ChunMianCordPrice : 0;
            // Example: a page price of 0.5, a cord price of 0.2, 1000 bags and a plate fee of 150
            // give (0.5+0.2)*1000+150 = 850; with a quantity of 0 the plate fee alone remains.
            result.Result = (pagePrice + cordPrice) * p.Amount + config.GangDaoBanFee;
            result.Logs.Add(string.Format("([成型单价]{0}+[绳子单价]{1})*[成品数量]{2}+[钢刀版费]{3}={4}",
                pagePrice, cordPrice, p.Amount, config.GangDaoBanFee, result.Result));
            FeeCalculateExtension.ApplyBaseFee(result, config.BaseFee);
        }

        public override string GetDescribe(string data)
        {
            ShouTiDaiData d = (ShouTiDaiData)ParseData(data);
            return Torravio.Common.EnumUtils.GetName(d.PageType) + "," + Torravio.Common.EnumUtils.GetName(d.CordType);
        }

        public override BaseCalculateInputControl CreateInputControl()
        {
            return new ShouTiDaiInputControl() { Calculator = this };
        }

        public override BaseCalculateConfigControl CreateConfigControl()
        {
            return new ShouTiDaiConfigControl() { Calculator = this };
        }
    }

    public class ShouTiDaiConfig : ModelBase
    {
        decimal _onePagePrice; public decimal OnePagePrice { get => _onePagePrice; set => Set(ref _onePagePrice, value); }
        decimal _twoPagePrice; public decimal TwoPagePrice { get => _twoPagePrice; set => Set(ref _twoPagePrice, value); }
        decimal _baseFee; public decimal BaseFee { get => _baseFee; set => Set(ref _baseFee, value); }
        decimal _generalCordPrice; public decimal GeneralCordPrice { get => _generalCordPrice; set => Set(ref _generalCordPrice, value); }
        decimal _chunMianCordPrice; public decimal ChunMianCordPrice { get => _chunMianCordPrice; set => Set(ref _chunMianCordPrice, value); }
        /// <summary>
        /// Added once per calculation, not once per bag.
        /// </summary>
        decimal _gangDaoBanFee; public decimal GangDaoBanFee { get => _gangDaoBanFee; set => Set(ref _gangDaoBanFee, value); }
    }

    public class ShouTiDaiData : ModelBase
    {
        ShouTiDaiPageType _pageType; public ShouTiDaiPageType PageType { get => _pageType; set => Set(ref _pageType, value); }
        ShouTiDaiCordType _cordType; public ShouTiDaiCordType CordType { get => _cordType; set => Set(ref _cordType, value); }
    }
}
