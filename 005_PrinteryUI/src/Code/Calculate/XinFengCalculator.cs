/*
 * Prices envelopes. For the Other type the unit price comes from the user's entry; for any other
 * type it comes from the first config row that matches. That price is multiplied by the finished
 * quantity p.Amount, and the user's die-cut plate fee is added when HasGangDaoBan is set.
 * XinFengConfig holds the price rows and XinFengData holds the user's choices, and no base fee
 * step is applied here.
 */
using System.Collections.Generic;
using System.Linq;
using Printery.Model;
using Torravio.Common;

namespace Printery.UI.Code.Calculate
{
    /// <summary>
    /// 信封: the price of the envelope type × the finished quantity, plus the die-cut plate fee
    /// when one is made. Standard types are priced by the rule, 其它型号 by the price entered.
    /// </summary>
    public class XinFengCalculator : PostProcessCalculator<XinFengConfig, XinFengData>
    {
        protected override void Calculate(CalculateResult result, Processing p, XinFengConfig config, XinFengData data)
        {
            // A type with no config row gets 0 from FirstOrDefault, which the check below reports
            // as unset.
            decimal price = data.Type == XinFengType.Other ? data.Price
                : config.Prices.Where(d => d.Type == data.Type).Select(d => d.Price).FirstOrDefault();
            // Zero and negative prices are both refused, and returning leaves Result untouched.
            if (price <= 0)
            {
                result.Errors.Add("没有设置" + EnumUtils.GetName(data.Type) + "信封的单价");
                return;
            }
            // An entered plate fee counts only while the box is ticked; the amount stays in the
            // data when the box is cleared.
            decimal gangDaoBanFee = data.HasGangDaoBan ? data.GangDaoBanFee : 0;
            // Example: 0.3 × 2000 + 200 = 800.
            result.Result = price * p.Amount + gangDaoBanFee;
            result.Logs.Add(string.Format("[单价]{0}*[成品数量]{1}+[钢刀版费]{2}={3}", price, p.Amount, gangDaoBanFee, result.Result));
        }

        public override string GetDescribe(string data)
        {
            return EnumUtils.GetName(((XinFengData)ParseData(data)).Type);
        }

        public override BaseCalculateInputControl CreateInputControl()
        {
            return new XinFengInputControl() { Calculator = this };
        }

        public override BaseCalculateConfigControl CreateConfigControl()
        {
            return new XinFengConfigControl() { Calculator = this };
        }
    }

    public class XinFengConfig : ModelBase
    {
        public XinFengConfig()
        {
            Prices = new List<XinFengPriceConfig>();
        }

        public List<XinFengPriceConfig> Prices { get; set; }
    }

    public class XinFengPriceConfig : ModelBase
    {
        XinFengType _type; public XinFengType Type { get => _type; set => Set(ref _type, value); }
        decimal _price; public decimal Price { get => _price; set => Set(ref _price, value); }
        /// <summary>
        /// A read-only display name derived from Type.
        /// </summary>
        public string Name => EnumUtils.GetName(Type);
    }

    public class XinFengData : ModelBase
    {
        XinFengType _type; public XinFengType Type { get => _type; set => Set(ref _type, value); }
        decimal _price; public decimal Price { get => _price; set => Set(ref _price, value); }
        decimal _gangDaoBanFee; public decimal GangDaoBanFee { get => _gangDaoBanFee; set => Set(ref _gangDaoBanFee, value); }
        bool _hasGangDaoBan; public bool HasGangDaoBan { get => _hasGangDaoBan; set => Set(ref _hasGangDaoBan, value); }
    }
}
