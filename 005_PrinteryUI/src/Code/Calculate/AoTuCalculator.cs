/*
 * Embossing calculator built on PartArtCalculator: the base class finds and parses the rule, and
 * this class prices by sheet count and supplies its own description and edit controls.
 */
using Printery.Model;

namespace Printery.UI.Code.Calculate
{
    /// <summary>
    /// 凹凸: started thousands of net sheets × KilloPrice, at least BaseFee; the size is only described.
    /// </summary>
    public class AoTuCalculator : PartArtCalculator<AoTuConfig, AoTuData>
    {
        protected override void Calculate(CalculateResult result, Processing p, Part part, AoTuConfig config, AoTuData data)
        {
            // Example: 1500 net sheets on a split part become 3000, which is 3 thousands; at
            // KilloPrice 80 the fee is 240, raised to BaseFee if that is higher.
            int thousands = FeeCalculateExtension.GetThousands(result, GetPaper(result, part));
            result.Result = thousands * config.KilloPrice;
            result.Logs.Add(string.Format("[千张数]{0}*[千印价]{1}={2}", thousands, config.KilloPrice, result.Result));
            FeeCalculateExtension.ApplyBaseFee(result, config.BaseFee);
        }

        public override string GetDescribe(string data)
        {
            AoTuData d = (AoTuData)ParseData(data);
            // With no width set the description is empty; the height is not checked.
            return d.Width > 0 ? string.Format("尺寸{0}cm*{1}cm", d.Width, d.Height) : "";
        }

        public override BaseCalculateInputControl CreateInputControl()
        {
            return new AoTuInputControl() { Calculator = this };
        }

        public override BaseCalculateConfigControl CreateConfigControl()
        {
            return new AoTuConfigControl() { Calculator = this };
        }
    }
}
