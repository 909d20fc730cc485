/*
 * Prices the 套号 print art for one part, using the same lookup and parsing sequence as
 * TangJinCalculator. The art record comes first, then a rule set falling back from customer and
 * machine to 0, then the TaoHaoData input and the TaoHaoConfig rules. The fee is charged per
 * started thousand sheets, times the number of runs in Times, plus a fixed template charge, then
 * raised to a minimum fee. Each step is recorded in result.Logs, and lookup or parse failures
 * return early with a message in result.Errors.
 */
using System;
using System.Xml.Serialization;
using System.ComponentModel;
using Torravio.Common;
using Torravio.Common.Xml;
using Printery.Bll;

namespace Printery.UI.Code.Calculate
{
    /// <summary>
    /// 印刷工艺的套号计算器
    /// </summary>
    public class TaoHaoCalculator : PartArtCalculator
    {
        public override CalculateResult Calculate(Model.Processing p, Model.Part part, Model.PartArt partArt)
        {
            CalculateResult result = new CalculateResult();

            //读取计算规则
            Model.PrintArts pa = null;
            global::Bll.PrintArtsBll paBll = BllFactory.GetBll<global::Bll.PrintArtsBll>();
            pa = paBll.GetPrintArts(partArt.Art);

            if (pa == null)
            {
                result.Errors.Add("没找到指定的印刷工艺");
                return result;
            }

            int machine = part.Machine;
            int customer = p.Customer;

            global::Bll.PrintArtsCalculateBll paCalculateBll = BllFactory.GetBll<global::Bll.PrintArtsCalculateBll>();
            Model.PrintArtsCalculate paCalculate =
                paCalculateBll.GetPrintArtsCalculateByPrintArtsMachine(partArt.Art, machine, customer);

            // Same fallback as TangJinCalculator: a part with customer 7 and machine 2 tries
            // (7,2), (0,2), then (0,0). The adjusted values are what the source log line reports.
            if (paCalculate == null && customer > 0)
            {
                //尝试取出模板设置的价格
                customer = 0;
                paCalculate =
                    paCalculateBll.GetPrintArtsCalculateByPrintArtsMachine(partArt.Art, machine, customer);
            }

            if (paCalculate == null && machine > 0)
            {
                //尝试取出模板设置的价格
                machine = 0;
                paCalculate =
                    paCalculateBll.GetPrintArtsCalculateByPrintArtsMachine(partArt.Art, machine, customer);
            }

            if (paCalculate == null)
            {
                result.Errors.Add(
                    string.Format("没有配置{0}费用计算规则", pa.Name));
                return result;
            }

            #region 取出数据

            TaoHaoData data = null;

            // Empty data yields a TaoHaoData with Times 0 rather than an error. That makes the
            // per-thousand charge 0 and leaves only the template charge.
            try
            {
                data = (TaoHaoData)this.ParseData(partArt.Data);
            }
            catch (Exception ex)
            {
                log.Error(string.Format("解析{0}数据失败", pa.Name), ex);

                result.Errors.Add(string.Format("错误的{0}数据", pa.Name));
                return result;
            }

            TaoHaoConfig config = null;

            try
            {
                config = XmlSerializeUtils.DeSerialize<TaoHaoConfig>(paCalculate.Config);
            }
            catch (Exception ex)
            {
                log.Error(string.Format("解析{0}计算规则失败", pa.Name), ex);

                result.Errors.Add(string.Format("错误的{0}计算规则", pa.Name));
                return result;
            }

            #endregion

            #region 计算过程

            result.Logs.Add(
                GetConfigSourceDescribe(customer, machine, pa.Name));

            // PrintMode plays no part here. Only splitting changes the sheet count, which starts
            // as net plus a fixed 50.
            int count = 0;
            //计算价格
            int paper = part.GetJustPaperAmount() + 50;
            result.Logs.Add(string.Format("[正数印张数]{0}+{1}=[印张数]{2}",
                part.GetJustPaperAmount(), 50, paper));

            if (part.IsNeedSplit)
            {
                paper *= 2;
                result.Logs.Add(string.Format("因为需要剖开后加工，印张数翻倍后为{0}", paper));
            }

            // Integer division rounds down, and any remainder adds one more thousand, so the count
            // is the number of started thousands. For example, 2100 sheets gives 2 then 3, while
            // exactly 2000 stays 2 and logs nothing.
            count = paper / 1000;
            if(paper % 1000 > 0)
            {
                count ++;
                result.Logs.Add(string.Format("{0}按{1}千张算", paper, count));
            }

            // The int count times the decimal KilloPrice makes this decimal arithmetic. For
            // example, 3 thousands at 80 for 2 runs gives 480.
            result.Result = count * config.KilloPrice * data.Times;
            result.Logs.Add(string.Format("[千张数]{1}*[千印价]{2}*[套号次数]{3}={0}",
                result.Result, count, config.KilloPrice, data.Times));

            decimal tempPrice = result.Result;            
            // The template charge is added once, independent of sheets or runs. It comes before
            // the minimum check, so it counts toward reaching the minimum fee.
            result.Result += config.TemplatePrice;
            result.Logs.Add(string.Format("{0}+[打版费用]{1}={2}", tempPrice, config.TemplatePrice, result.Result));

            //判断是否小于最低价格
            if (result.Result < config.BaseFee)
            {
                // The minimum comes last: 480 plus a template charge of 100 gives 580, which a
                // BaseFee of 600 would raise to 600.
                result.Logs.Add(string.Format("{0}小于最低价{1}，算最低价{1}",
                    result.Result, config.BaseFee));

                result.Result = config.BaseFee;
            }
            #endregion

            return result;
        }

        public override object ParseData(string data)
        {
            // Null or empty data gives a default TaoHaoData. Otherwise malformed XML throws to the
            // caller, which Calculate catches.
            if (!string.IsNullOrEmpty(data))
            {
                return XmlSerializeUtils.DeSerialize<TaoHaoData>(data);
            }
            else
            {
                return new TaoHaoData();
            }
        }

        public override string SerializeData(object data)
        {
            return XmlSerializeUtils.Serialize(data);
        }

        public override string GetDescribe(string data)
        {
            // Unlike in Calculate, parse failures here are not caught; empty data reads 0次套号.
            TaoHaoData myData = (TaoHaoData)this.ParseData(data);

            return myData.Times + "次套号";
        }

        public override BaseCalculateInputControl CreateInputControl()
        {
            // A new control per call, each holding this calculator.
            return new TaoHaoInputControl() { Calculator = this };
        }

        public override BaseCalculateConfigControl CreateConfigControl()
        {
            return new TaoHaoConfigControl() { Calculator = this };
        }
    }

    /// <summary>
    /// 套号的数据
    /// </summary>
    public class TaoHaoData : INotifyPropertyChanged
    {
        /// <summary>
        /// 需要套印的次数
        /// </summary>
        public int Times
        {
            get { return times; }
            set
            {
                // Setters here and in TaoHaoConfig raise PropertyChanged only on a real change.
                if(times != value)
                {
                    times = value;
                    OnPropertyChanged("Times");
                }
            }
        }
        /// <summary>
        /// Number of runs; Calculate multiplies the per-thousand charge by it directly.
        /// </summary>
        private int times = 0;

        #region INotifyPropertyChanged 成员

        /// <summary>
        /// 属性改变事件
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 当属性改变触发
        /// </summary>
        /// <param name="propertyName"></param>
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }

    /// <summary>
    /// 配置文件
    /// </summary>
    public class TaoHaoConfig : INotifyPropertyChanged
    {
        /// <summary>
        /// 打版费
        /// </summary>
        public decimal TemplatePrice
        {
            get { return templatePrice; }
            set
            {
                if(templatePrice != value)
                {
                    templatePrice = value;
                    OnPropertyChanged("TemplatePrice");
                }
            }
        }
        /// <summary>
        /// Added once per calculation, regardless of sheet count or runs.
        /// </summary>
        private decimal templatePrice = 0;

        /// <summary>
        /// 千印价
        /// </summary>
        public decimal KilloPrice
        {
            get { return killoPrice; }
            set
            {
                if (killoPrice != value)
                {
                    killoPrice = value;
                    OnPropertyChanged("KilloPrice");
                }
            }
        }
        /// <summary>
        /// Charged for every started thousand sheets, once per run in Times.
        /// </summary>
        private decimal killoPrice = 0;

        /// <summary>
        /// 最低收费
        /// </summary>
        public decimal BaseFee
        {
            get { return baseFee; }
            set
            {
                if (baseFee != value)
                {
                    baseFee = value;
                    OnPropertyChanged("BaseFee");
                }
            }
        }
        /// <summary>
        /// Floor on the final total, including the template charge.
        /// </summary>
        private decimal baseFee = 0;

        #region INotifyPropertyChanged 成员

        /// <summary>
        /// 属性改变事件
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 当属性改变触发
        /// </summary>
        /// <param name="propertyName"></param>
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
