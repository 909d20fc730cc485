/*
 * Prices creasing for one part from its sheet count. The smallest step in Prices whose Papers is
 * at least the count gives a fixed fee; if no step fits, PricePapers and Price give a per-batch
 * rate. The result is doubled for two-sided work and then passed through the base fee step.
 * YaHenConfig holds the steps and the batch rate, and YaHenData holds the two-sided flag.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Printery.Model;

namespace Printery.UI.Code.Calculate
{
    /// <summary>
    /// 压痕: the price of the smallest step whose Papers covers the net sheets; past the steps,
    /// Price for every started PricePapers sheets. Doubled for both sides, at least BaseFee.
    /// </summary>
    public class YaHenCalculator : PartArtCalculator<YaHenConfig, YaHenData>
    {
        protected override void Calculate(CalculateResult result, Processing p, Part part, YaHenConfig config, YaHenData data)
        {
            int paper = GetPaper(result, part);
            // Steps need not be stored in order. For 1200 sheets and steps of 1000, 2000 and 5000,
            // the filter and sort pick the 2000 step; among steps with equal Papers, the first in
            // list order wins because OrderBy is stable.
            YaHenPriceConfig step = config.Prices.Where(d => d.Papers >= paper).OrderBy(d => d.Papers).FirstOrDefault();
            if (step != null)
            {
                result.Result = step.Price;
                result.Logs.Add(string.Format("[印张数]{0}不超过{1}张，收费{2}", paper, step.Papers, step.Price));
            }
            else if (config.PricePapers > 0)
            {
                // Integer ceiling division, guarded against zero by the PricePapers > 0 check:
                // 2500 sheets with PricePapers 1000 gives (2500+999)/1000 = 3 batches, which costs
                // 3 × Price.
                int count = (paper + config.PricePapers - 1) / config.PricePapers;
                result.Result = count * config.Price;
                result.Logs.Add(string.Format("[每{0}张价格]{1}*{2}={3}", config.PricePapers, config.Price, count, result.Result));
            }
            else
            {
                // With no step large enough and no batch size set, no price can be found;
                // returning skips both the doubling and the base fee.
                result.Errors.Add(string.Format("没有{0}张的压痕价格", paper));
                return;
            }
            if (data.IsDouble)
            {
                result.Result *= 2;
                result.Logs.Add("双面乘以2，" + result.Result);
            }
            // Applied after the doubling, so the minimum is compared with the two-sided total.
            FeeCalculateExtension.ApplyBaseFee(result, config.BaseFee);
        }

        public override string GetDescribe(string data)
        {
            return ((YaHenData)ParseData(data)).IsDouble ? "双面" : "";
        }

        public override BaseCalculateInputControl CreateInputControl()
        {
            return new YaHenInputControl() { Calculator = this };
        }

        public override BaseCalculateConfigControl CreateConfigControl()
        {
            return new YaHenConfigControl() { Calculator = this };
        }
    }

    public class YaHenConfig : ModelBase
    {
        public YaHenConfig()
        {
            Prices = new ObservableCollection<YaHenPriceConfig>();
        }

        decimal _baseFee; public decimal BaseFee { get => _baseFee; set => Set(ref _baseFee, value); }
        decimal _price; public decimal Price { get => _price; set => Set(ref _price, value); }
        int _pricePapers; public int PricePapers { get => _pricePapers; set => Set(ref _pricePapers, value); }
        /// <summary>
        /// An ObservableCollection, so bindings see rows being added or removed.
        /// </summary>
        public ObservableCollection<YaHenPriceConfig> Prices { get; set; }
    }

    public class YaHenPriceConfig : ModelBase
    {
        int _papers; public int Papers { get => _papers; set => Set(ref _papers, value); }
        decimal _price; public decimal Price { get => _price; set => Set(ref _price, value); }
    }

    public class YaHenData : ModelBase
    {
        bool _isDouble; public bool IsDouble { get => _isDouble; set => Set(ref _isDouble, value); }
    }
}
