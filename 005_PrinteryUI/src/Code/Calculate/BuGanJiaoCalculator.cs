/*
 * Prices a BuGanJiao print job for one part by whole thousands of sheets. Calculate finds the
 * print art, then its calculation rule by art, machine and customer, falling back to more general
 * rules. It reads the per-thousand price and the minimum fee from the rule's XML into
 * BuGanJiaoConfig. Failures are not thrown: a missing art, a missing rule or unreadable XML ends
 * the calculation early with only an error in the returned CalculateResult, and successful steps
 * are traced in its Logs.
 */
using System;
using System.ComponentModel;
using Printery.Model;
using Printery.Bll;
using Bll;
using System.Windows.Controls;
using Printery.UI.Code.Calculate;
using Printery.Common;
using Torravio.Common.Xml;

namespace Printery.UI.Code.Calculate
{
    /// <summary>
    /// 不干胶计算费用规则
    /// </summary>
    public class BuGanJiaoCalculator:PartArtCalculator
    {
        /// <summary>
        /// Each failure path returns at once with a message in Errors, so callers should check
        /// Errors before trusting Result.
        /// </summary>
        public override CalculateResult Calculate(Processing p, Part part, PartArt partArt)
        {
            CalculateResult result = new CalculateResult();

            PrintArts pa = null;
            PrintArtsBll paBll = BllFactory.GetBll<PrintArtsBll>();
            pa = paBll.GetPrintArts(partArt.Art);
            if (pa == null)
            {
                result.Errors.Add("没找到指定的印刷工艺");
                return result;
            }
            int machine = part.Machine;
            int customer = p.Customer;

            PrintArtsCalculateBll pacBll = BllFactory.GetBll<PrintArtsCalculateBll>();
            // Lookup goes from most specific to least: (machine, customer), then (machine, 0),
            // then (0, 0). A customer of 0 skips the second try, and by the time machine is zeroed
            // customer is already 0, so a customer-only rule with machine 0 is never tried.
            PrintArtsCalculate pc = pacBll.GetPrintArtsCalculateByPrintArtsMachine(partArt.Art, machine, customer);
            if (pc == null && customer > 0)
            {
                customer = 0;
                pc = pacBll.GetPrintArtsCalculateByPrintArtsMachine(partArt.Art, machine, customer);
            }
            if (pc == null && machine > 0)
            {
                machine = 0;
                pc = pacBll.GetPrintArtsCalculateByPrintArtsMachine(partArt.Art, machine, customer);
            }
            if (pc == null)
            {
                result.Errors.Add("没有配置" + pa.Name + "费用计算规则");
                return result;
            }
            BuGanJiaoConfig config =null;
            try
            {
                config = XmlSerializeUtils.DeSerialize<BuGanJiaoConfig>(pc.Config);
            }
            catch (Exception ex)
            {
                Calculator.log.Error("解析" + pa.Name + "计算规则失败", ex);
                result.Errors.Add("错误的" + pa.Name + "计算规则");
                return result;
            }
            // customer and machine now hold the values that actually matched, so the log records
            // which fallback level supplied the rule.
            result.Logs.Add(GetConfigSourceDescribe(customer, machine, pa.Name));
            int thousands = 0;
            int justPaperAmount = part.GetJustPaperAmount();
            // Sheets are rounded up to whole thousands: 2500 sheets gives 2 by integer division,
            // the remainder of 500 bumps it to 3, and the job is billed as 3 × KilloPrice. An
            // exact 2000 stays at 2 and adds no rounding log line.
            thousands =justPaperAmount / 1000;
            if (justPaperAmount % 1000 > 0)
            {
                thousands++;
                result.Logs.Add(string.Format("{0}按{1}千张算", justPaperAmount, thousands));
            }
            result.Result = thousands * config.KilloPrice;
            result.Logs.Add(string.Format("[千张数]{1}*[千印价]{2}={0}", result.Result, thousands, config.KilloPrice));

            // BaseFee is a floor: with zero sheets, thousands is 0, Result is 0, and any positive
            // BaseFee replaces it.
            if (result.Result < config.BaseFee)
            {
                result.Logs.Add(string.Format("{0}小于最低价{1}，算最低价{1}", result.Result, config.BaseFee));
                result.Result = config.BaseFee;
            }
           

            return result;
        }
        #region Calculator 成员

        public override object ParseData(string data)
        {
            return null;
        }
        public override string SerializeData(object data)
        {
            return "";
        }

        #endregion

        #region UnitCalculator 成员

        public override string GetDescribe(string data)
        {
            return "";
        }

        #endregion

        #region UnitCalculator 成员

        public override BaseCalculateInputControl CreateInputControl()
        {
            return null;
        }

        public override BaseCalculateConfigControl CreateConfigControl()
        {
            // The config editor receives a back-reference to this calculator through its
            // Calculator property.
            return new BuGanJiaoConfigControl() { Calculator = this };
        }

        #endregion
    }
    /// <summary>
    /// 不干胶配置
    /// </summary>
    public class BuGanJiaoConfig:INotifyPropertyChanged
    {
        private decimal killoPrice = 0;

        /// <summary>
        /// Multiplied by the rounded-up thousand count in Calculate.
        /// </summary>
        public decimal KilloPrice
        {
            get { return killoPrice; }
            set
            {
                // PropertyChanged is raised only on an actual change, so assigning the same value
                // is silent.
                if (killoPrice != value)
                {
                    killoPrice = value;
                    OnPropertyChanged("KilloPrice");
                }
            }
        }
        private decimal baseFee = 0;

        /// <summary>
        /// Lowest amount Calculate returns; smaller products are raised to it.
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

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
            {

                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));

            }
        }


    }
}
