using System;
using System.Collections.Generic;
using Printery.Model;
using Torravio.Common;
using Torravio.Common.Xml;

namespace Printery.UI.Code.Calculate
{
    /// <summary>
    /// 信封: the price entered × the finished quantity, plus the die-cut plate fee when one is
    /// made. Like GangDaoBanCalculator it has no rule of its own.
    /// </summary>
    public class XinFengCalculator : PostProcessCalculator
    {
        public override CalculateResult Calcualte(Processing p, ICollection<Part> parts, PostProcess postProcess)
        {
            CalculateResult result = new CalculateResult();
            XinFengData data;
            try
            {
                data = (XinFengData)ParseData(postProcess.Data);
            }
            catch (Exception ex)
            {
                log.Error("解析信封数据失败", ex);
                result.Errors.Add("错误的信封数据");
                return result;
            }
            if (data.Price <= 0)
            {
                result.Errors.Add("没有设置" + EnumUtils.GetName(data.Type) + "信封的单价");
                return result;
            }
            decimal gangDaoBanFee = data.HasGangDaoBan ? data.GangDaoBanFee : 0;
            result.Result = data.Price * p.Amount + gangDaoBanFee;
            result.Logs.Add(string.Format("[单价]{0}*[成品数量]{1}+[钢刀版费]{2}={3}", data.Price, p.Amount, gangDaoBanFee, result.Result));
            return result;
        }

        public override object ParseData(string data)
        {
            return string.IsNullOrEmpty(data) ? new XinFengData() : XmlSerializeUtils.DeSerialize<XinFengData>(data);
        }

        public override string SerializeData(object data)
        {
            return XmlSerializeUtils.Serialize(data);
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
            return null;
        }
    }

    public class XinFengData : ModelBase
    {
        XinFengType _type; public XinFengType Type { get => _type; set => Set(ref _type, value); }
        decimal _price; public decimal Price { get => _price; set => Set(ref _price, value); }
        decimal _gangDaoBanFee; public decimal GangDaoBanFee { get => _gangDaoBanFee; set => Set(ref _gangDaoBanFee, value); }
        bool _hasGangDaoBan; public bool HasGangDaoBan { get => _hasGangDaoBan; set => Set(ref _hasGangDaoBan, value); }
    }
}
