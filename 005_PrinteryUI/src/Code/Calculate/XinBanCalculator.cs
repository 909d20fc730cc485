/*
 * Prices a piece of plate work from its own width, height and piece count, using the TangJin rule
 * set. The area in centimetres times the config's Price is raised to BasePaperPrice if it is
 * lower, multiplied by the pieces entered, and then passed through the base fee step. The
 * Processing step p is not read here, and GetDescribe shows the size and the count.
 */
using Printery.Model;

namespace Printery.UI.Code.Calculate
{
    /// <summary>
    /// XinBan, priced by the TangJin rule: Width × Height (cm) × Price per piece, at least
    /// BasePaperPrice, × the pieces entered, at least BaseFee.
    /// </summary>
    public class XinBanCalculator : PostProcessCalculator<TangJinConfig, XinBanData>
    {
        protected override void Calculate(CalculateResult result, Processing p, TangJinConfig config, XinBanData data)
        {
            // Width and Height are ints, so the area is in whole square centimetres; for example,
            // 10×20 at 0.01 gives 2.00 per piece.
            decimal unitPrice = data.Width * data.Height * config.Price;
            if (unitPrice < config.BasePaperPrice)
            {
                result.Logs.Add(string.Format("{0}低于[单张最低价]{1}采用[单张最低价]{1}", unitPrice, config.BasePaperPrice));
                unitPrice = config.BasePaperPrice;
            }
            // This uses data.Amount, the pieces typed for this step, not the finished quantity;
            // 2.00×50 gives 100.
            result.Result = unitPrice * data.Amount;
            result.Logs.Add(string.Format("[单价]{0}*[数量]{1}={2}", unitPrice, data.Amount, result.Result));
            FeeCalculateExtension.ApplyBaseFee(result, config.BaseFee);
        }

        public override string GetDescribe(string data)
        {
            XinBanData d = (XinBanData)ParseData(data);
            return string.Format("尺寸{0}cm*{1}cm,{2}张", d.Width, d.Height, d.Amount);
        }

        public override BaseCalculateInputControl CreateInputControl()
        {
            return new XinBanInputControl() { Calculator = this };
        }

        public override BaseCalculateConfigControl CreateConfigControl()
        {
            // The config form is the TangJin one because the config type is shared.
            return new TangJinConfigControl() { Calculator = this };
        }
    }

    public class XinBanData : ModelBase
    {
        int _width; public int Width { get => _width; set => Set(ref _width, value); }
        int _height; public int Height { get => _height; set => Set(ref _height, value); }
        int _amount; public int Amount { get => _amount; set => Set(ref _amount, value); }
    }
}
