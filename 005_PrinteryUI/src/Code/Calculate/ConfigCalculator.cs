/*
 * Generic layers between the untyped calculator bases and the concrete calculators. Each Calculate
 * looks up the item's type and resolves a stored rule with FeeCalculateExtension.FindRule. It then
 * turns the rule's XML into TConfig and the item's XML into TData, logs where the rule came from,
 * and passes both to the abstract Calculate. A failing step returns the result early with Result
 * still 0. TData needs a parameterless constructor so that empty data can become a default object.
 */
using System;
using System.Collections.Generic;
using Printery.Bll;
using Printery.Model;
using Torravio.Common.Xml;

namespace Printery.UI.Code.Calculate
{
    /// <summary>
    /// The steps TaoHaoCalculator and its siblings share: find the print art, its rule (customer
    /// and machine, then customer 0, then machine 0 as well), parse the rule and the data; the
    /// subclass only computes. Failures go into the result's Errors.
    /// </summary>
    public abstract class PartArtCalculator<TConfig, TData> : PartArtCalculator where TData : new()
    {
        public override CalculateResult Calculate(Processing p, Part part, PartArt partArt)
        {
            CalculateResult result = new CalculateResult();
            PrintArts pa = BllFactory.GetBll<global::Bll.PrintArtsBll>().GetPrintArts(partArt.Art);
            if (pa == null)
            {
                result.Errors.Add("没找到指定的印刷工艺");
                return result;
            }
            int machine = part.Machine;
            int customer = p.Customer;
            var bll = BllFactory.GetBll<global::Bll.PrintArtsCalculateBll>();
            // machine and customer are passed by ref and come back as the pair whose rule matched.
            // For example, machine 3 and customer 12, with only a rule for customer 0, come back
            // as 3 and 0, and the source log reports that pair.
            PrintArtsCalculate cal = FeeCalculateExtension.FindRule((m, c) => bll.GetPrintArtsCalculateByPrintArtsMachine(partArt.Art, m, c), ref machine, ref customer);
            if (cal == null)
            {
                result.Errors.Add("没有配置" + pa.Name + "费用计算规则");
                return result;
            }
            TConfig config;
            TData data;
            // On a bad rule or bad data, Parse has already added the error, so this only returns.
            if (!Parse(this, cal.Config, partArt.Data, pa.Name, result, out config, out data))
                return result;
            result.Logs.Add(GetConfigSourceDescribe(customer, machine, pa.Name));
            Calculate(result, p, part, config, data);
            return result;
        }

        protected abstract void Calculate(CalculateResult result, Processing p, Part part, TConfig config, TData data);

        /// <summary>
        /// Empty or null data gives a fresh TData with default values, so an item saved without
        /// data still calculates.
        /// </summary>
        public override object ParseData(string data)
        {
            return string.IsNullOrEmpty(data) ? new TData() : XmlSerializeUtils.DeSerialize<TData>(data);
        }

        public override string SerializeData(object data)
        {
            return XmlSerializeUtils.Serialize(data);
        }

        /// <summary>
        /// Parses the rule and the data as the calculators do: a bad one is logged and reported.
        /// </summary>
        internal static bool Parse(Calculator c, string configXml, string dataXml, string name, CalculateResult result, out TConfig config, out TData data)
        {
            // The out parameters must be assigned before either early return.
            config = default(TConfig);
            data = default(TData);
            try
            {
                // The rule goes straight to DeSerialize with no empty check; any exception it
                // throws becomes the error below.
                config = XmlSerializeUtils.DeSerialize<TConfig>(configXml);
            }
            catch (Exception ex)
            {
                log.Error("解析" + name + "计算规则失败", ex);
                result.Errors.Add("错误的" + name + "计算规则");
                return false;
            }
            try
            {
                // This goes through the calculator's virtual ParseData, so a subclass override is
                // used and empty data yields a new TData.
                data = (TData)c.ParseData(dataXml);
            }
            catch (Exception ex)
            {
                log.Error("解析" + name + "数据失败", ex);
                result.Errors.Add("错误的" + name + "数据");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Net sheets of the part, doubled when it is split before finishing.
        /// </summary>
        protected static int GetPaper(CalculateResult result, Part part)
        {
            // Example: 1200 net sheets on a split part count as 2400.
            int paper = part.GetJustPaperAmount();
            if (part.IsNeedSplit)
            {
                paper *= 2;
                result.Logs.Add(string.Format("因为需要剖开后加工，印张数翻倍后为{0}", paper));
            }
            return paper;
        }
    }

    /// <summary>
    /// The post-process counterpart: rules are looked up with machine 0, as ZheYeCalculator does.
    /// </summary>
    public abstract class PostProcessCalculator<TConfig, TData> : PostProcessCalculator where TData : new()
    {
        public override CalculateResult Calculate(Processing p, ICollection<Part> parts, PostProcess postProcess)
        {
            CalculateResult result = new CalculateResult();
            PostProcessType type = BllFactory.GetBll<global::Bll.PostProcessTypeBll>().GetPostProcessType(postProcess.PostProcessType);
            if (type == null)
            {
                result.Errors.Add("没找到指定的后加工类型");
                return result;
            }
            // Post-process rules ignore the machine: the lookup tries (0, customer) and then (0,
            // 0), and the machine-0 fallback never runs.
            int machine = 0;
            int customer = p.Customer;
            var bll = BllFactory.GetBll<global::Bll.PostProcessCalculateBll>();
            PostProcessCalculate cal = FeeCalculateExtension.FindRule((m, c) => bll.GetPostProcessCalculateByTypeMachine(postProcess.PostProcessType, m, c), ref machine, ref customer);
            if (cal == null)
            {
                result.Errors.Add("没有配置" + type.Name + "费用计算规则");
                return result;
            }
            TConfig config;
            TData data;
            // Reuses the part-art Parse with the same type arguments.
            if (!PartArtCalculator<TConfig, TData>.Parse(this, cal.Config, postProcess.Data, type.Name, result, out config, out data))
                return result;
            result.Logs.Add(GetConfigSourceDescribe(customer, 0, type.Name));
            Calculate(result, p, config, data);
            return result;
        }

        protected abstract void Calculate(CalculateResult result, Processing p, TConfig config, TData data);

        public override object ParseData(string data)
        {
            return string.IsNullOrEmpty(data) ? new TData() : XmlSerializeUtils.DeSerialize<TData>(data);
        }

        public override string SerializeData(object data)
        {
            return XmlSerializeUtils.Serialize(data);
        }
    }
}
