/*
 * Computes the folding post-process fee. It resolves the post-process type, finds the pricing rule
 * for the processing's customer (falling back to customer 0), deserializes that rule's XML config
 * and the item's XML data, and charges the unit price for the chosen fold count times the finished
 * quantity, raised to the minimum fee if lower. Lookup, parsing and price-table problems add a
 * message to Errors and return at once, while normal steps are written to Logs. The class also
 * creates its input and config controls, handing each this calculator, and describes the data as a
 * fold count.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Printery.Model;
using Torravio.Common.Xml;
using Bll;
using Printery.Bll;

namespace Printery.UI.Code.Calculate
{
    /// <summary>
    /// 折页算法
    /// </summary>
    public class ZheYeCalculator : PostProcessCalculator
    {
        public override CalculateResult Calculate(Model.Processing p, ICollection<Part> parts, PostProcess postProcess)
        {
            CalculateResult result = new CalculateResult();
            PostProcessType ppType = null;
            PostProcessTypeBll typeBll = BllFactory.GetBll<PostProcessTypeBll>();
            // The type is looked up by the id stored on the post-process; without it no rule name
            // is available for later messages, so the result carries only an error.
            ppType = typeBll.GetPostProcessType(postProcess.PostProcessType); 
            if (ppType == null)
            {
                result.Errors.Add("没找到指定的后加工类型");
                return result;
            }
            int machine = 0;
            int customer = p.Customer;
            PostProcessCalculateBll calculateBll = BllFactory.GetBll<PostProcessCalculateBll>();
            PostProcessCalculate ppCalc = 
                calculateBll.GetPostProcessCalculateByTypeMachine(postProcess.PostProcessType, machine, customer);
            // A customer-specific rule is tried first; if a positive customer has none, the lookup
            // is retried with customer 0. customer keeps the value actually used, so the source
            // description logged later matches the rule found.
            if (ppCalc == null && customer>0)
            {
                customer = 0;
                ppCalc = calculateBll.GetPostProcessCalculateByTypeMachine(
                    postProcess.PostProcessType, machine, customer);
            }
            if (ppCalc == null && machine > 0)
            {
                machine = 0;
                ppCalc = calculateBll.GetPostProcessCalculateByTypeMachine(
                    postProcess.PostProcessType, machine, customer);
            }
            if (ppCalc == null)
            {
                result.Errors.Add("没有配置" + ppType.Name + "费用计算规则");
                return result;
            }
            ZheYeConfig config= null;
            ZheYeData data = null;
            try
            {
                // Config holds the rule as XML; a deserialize exception is logged with its cause
                // and reported as an invalid rule.
                config = XmlSerializeUtils.DeSerialize<ZheYeConfig>(ppCalc.Config);
            }
            catch (Exception exp)
            {
                log.Error("解析" + ppType.Name + "计算规则失败", exp);
                result.Errors.Add("错误的" + ppType.Name + "计算规则");
                return result;
            }
            try
            {
                // ParseData returns a default ZheYeData for null or empty text, so only malformed
                // XML reaches the catch.
                data = (ZheYeData)ParseData(postProcess.Data);
            }
            catch (Exception exp)
            {
                log.Error("解析" + ppType.Name + "数据", exp);
                result.Errors.Add("错误的" + ppType.Name + "数据");
                return result;
            }
            if (config.Prices==null || config.Prices.Length==0)
            {
                result.Errors.Add("没有设置" + ppType.Name + "单价");
                return result;
            }
            // A fold count of zero or less is not charged: a log line is added and Result is left
            // unset.
            if (data.Times<=0)
            {
                result.Logs.Add("0折不算费用");
                return result;
            }
            // Prices is indexed by fold count minus one, so Times may not exceed its length; with
            // three prices, Times 4 is reported as having no price.
            if (data.Times > config.Prices.Length)
            {
                result.Errors.Add("没有设置" + data.Times + ppType.Name + "的单价");
                return result;
            }
            result.Logs.Add(GetConfigSourceDescribe(customer,machine,ppType.Name));
            // Example: Prices {0.01, 0.02, 0.03}, Times 2, Amount 1000 gives price 0.02 and Result
            // 20.
            decimal price = config.Prices[data.Times - 1];
            result.Result = price * p.Amount;
            result.Logs.Add(string.Format("[{3}折单价]{0}*[成品数量]{1}={2}",
                price, p.Amount, result.Result,data.Times));

            // BaseFee is a floor: continuing the example with BaseFee 50, Result 20 is raised to
            // 50 and the substitution is logged.
            if (result.Result < config.BaseFee)
            {
                result.Logs.Add(string.Format("总费用{0}低于最低费用{1}，取最低费用{1}", result.Result, config.BaseFee));
                result.Result = config.BaseFee; 
            }
            return result;
        }

        public override object ParseData(string data)
        {
            // Empty stored data yields default values instead of a deserialize error.
            if (string.IsNullOrEmpty(data))
                return new ZheYeData();
            return XmlSerializeUtils.DeSerialize<ZheYeData>(data);
        }

        public override string SerializeData(object data)
        {
            return XmlSerializeUtils.Serialize(data);
        }

        public override BaseCalculateInputControl CreateInputControl()
        {
            // Both created controls get this instance as their Calculator.
            return new ZheYeInputControl() { Calculator = this };
        }

        public override BaseCalculateConfigControl CreateConfigControl()
        {
            return new ZheYeConfigControl() { Calculator = this };
        }

        public override string GetDescribe(string data)
        {
            // An empty data string describes the default fold count.
            ZheYeData d = (ZheYeData)ParseData(data);
            return d.Times + "折";
        }
    }
}
