/*
 * Prices the 唐金 print art for one part. Calculate first finds the art record, then a rule set,
 * falling back from the exact customer and machine to more general entries. It then deserializes
 * the part's XML input into TangJinData and the rule's XML into TangJinConfig. From these it
 * derives a per-sheet price from the sheet area and a sheet count from the part, applies a
 * per-sheet minimum and a total minimum, and records each step in result.Logs. A missing record or
 * unparsable XML ends the call early with a message in result.Errors, before any price is
 * computed.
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
    /// 印刷工艺的唐金计算器
    /// </summary>
    public class TangJinCalculator : PartArtCalculator
    {
        public override CalculateResult Calculate(Model.Processing p, Model.Part part, Model.PartArt partArt)
        {
            CalculateResult result = new CalculateResult();

            //读取计算规则
            Model.PrintArts pa = null;
            global::Bll.PrintArtsBll paBll = BllFactory.GetBll<global::Bll.PrintArtsBll>();
            pa = paBll.GetPrintArts(partArt.Art);

            // pa.Name is used in every later message, so the art record has to be found first.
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

            // Fallback chain: exact customer and machine, then the same machine with customer 0,
            // then machine 0. Because customer stays reset, a part with customer 7 and machine 2
            // tries (7,2), (0,2), then (0,0). The adjusted values also feed
            // GetConfigSourceDescribe, so the log names the level that actually matched.
            if(paCalculate == null && customer > 0)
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

            TangJinData data = null;

            // Empty or missing data is not an error: ParseData then returns a TangJinData with
            // zero size and no 覆膜. Only malformed XML lands in the catch.
            try
            {
                data = (TangJinData)this.ParseData(partArt.Data);
            }
            catch (Exception ex)
            {
                log.Error(string.Format("解析{0}数据失败", pa.Name), ex);

                result.Errors.Add(string.Format("错误的{0}数据", pa.Name));
                return result;
            }

            TangJinConfig config = null;

            try
            {
                config = XmlSerializeUtils.DeSerialize<TangJinConfig>(paCalculate.Config);
            }
            catch (Exception ex)
            {
                // The exception detail goes to the log with the art name, while the result only
                // carries the short message in Errors.
                log.Error(string.Format("解析{0}计算规则失败", pa.Name), ex);

                result.Errors.Add(string.Format("错误的{0}计算规则", pa.Name));
                return result;
            }
            #endregion

            #region 计算过程
            result.Logs.Add(
                GetConfigSourceDescribe(customer, machine, pa.Name));
            
            decimal unitPrice = 0/*计算的单价*/; decimal baseFee =0/*最低费用*/; decimal basePaperPrice = 0/*单张最低价*/;
            // IsFuMo switches all three rates together, so the per-sheet minimum and the fee floor
            // always come from the same set as the rate.
            if(data.IsFuMo)
            {
                result.Logs.Add("采用覆膜的价格设置");

                unitPrice = config.FuMoPrice;
                baseFee = config.FuMoBaseFee;
                basePaperPrice = config.FuMoBasePaperPrice;
            }
            else
            {
                unitPrice = config.Price;
                baseFee = config.BaseFee;
                basePaperPrice = config.BasePaperPrice;
            }
           
            //1.计算单张的价格
            unitPrice = (decimal)data.Width * (decimal)data.Height * unitPrice;

            // Per-sheet price is width times height in centimetres times the configured rate, then
            // raised to the per-sheet minimum. For example, 10 cm by 20 cm at 0.02 gives 4, and
            // with a minimum of 5 each sheet is charged 5.
            if(unitPrice < basePaperPrice)
            {
                result.Logs.Add(string.Format("{0}低于[单张最低价]{1}采用[单张最低价]{1}", unitPrice, basePaperPrice));
                unitPrice = basePaperPrice;
            }

            //2.印张数
            int count = part.GetJustPaperAmount() + 50;
            // The fixed 50 sheets are added before either doubling, so they are doubled too. The
            // log recomputes the net amount by calling GetJustPaperAmount a second time.
            result.Logs.Add(string.Format("[正数印张数]{0}+{1}=[印张数]{2}",
                part.GetJustPaperAmount(), 50, count));

            if(part.IsNeedSplit)
            {
                count *= 2;
                result.Logs.Add(string.Format("因为需要剖开后加工，印张数翻倍后为{0}", count));
            }
            
            //如果正反版 就乘数为2
            if (part.PrintMode == Model.PrintMode.FaceBack ||
                part.PrintMode == Model.PrintMode.ScrollPirate||
                part.PrintMode == Model.PrintMode.AutoPirate)
            {
                // The split and print-mode doublings stack. For example, 950 net + 50 = 1000,
                // splitting gives 2000, and FaceBack gives 4000.
                count *= 2;
                result.Logs.Add(string.Format("{0}印张数乘以2",
                    EnumUtils.GetName(part.PrintMode)));
            }

            // Continuing the example: 5 per sheet with 450 net sheets, no split and Single mode
            // gives 500 sheets and a total of 2500 here.
            result.Result = unitPrice * count;
            result.Logs.Add(string.Format("[单价]{0}*[印张数]{1}={2}", unitPrice, count, result.Result));

            //如果是单面版，并且正反内容相同，这特殊处理，总价乘以2
            if(part.PrintMode == Model.PrintMode.Single)
            {
                // Single is not among the modes doubled above. The total is doubled only when
                // IsSameOfBack is set, after the per-sheet minimum and before the minimum fee.
                if(part.IsSameOfBack)
                {
                    result.Result *= 2;
                    result.Logs.Add(string.Format("因为是{0}且正反面相同，总费用乘以2",
                        EnumUtils.GetName(part.PrintMode)));
                }
            }

            //3.计算最低价格
            if(result.Result < baseFee)
            {
                // The minimum fee is checked last, after every doubling, so it bounds the final
                // total. In the example, a BaseFee of 3000 would replace 2500.
                result.Logs.Add(string.Format("总费用{0}低于最低费用{1}，取最低费用{1}",
                    result.Result, baseFee));
                result.Result = baseFee;
            }

            #endregion

            // On this path Errors stays empty, and Logs starts with the rule source line.
            return result;
        }   

        /// <summary>
        /// A null or empty string yields a default TangJinData so new parts can still be priced and
        /// described. Other text goes to the XML deserializer, whose failures propagate to the
        /// caller.
        /// </summary>
        public override object ParseData(string data)
        {
            if (string.IsNullOrEmpty(data))
            {
                return new TangJinData();
            }
            else
                return XmlSerializeUtils.DeSerialize<TangJinData>(data);
        }

        public override string SerializeData(object data)
        {
            // The argument is not type-checked; whatever object is passed is serialized as it is.
            return XmlSerializeUtils.Serialize(data);
        }

        public override string GetDescribe(string data)
        {
            // Parse failures are not caught here. Index {2} comes first in the pattern, so 20 by
            // 30 with 覆膜 reads 先覆膜,尺寸20cm*30cm, and empty data reads 尺寸0cm*0cm.
            TangJinData input = (TangJinData)this.ParseData(data);
            return string.Format("{2}尺寸{0}cm*{1}cm",
                input.Width, input.Height, input.IsFuMo ? "先覆膜," : "");
        }

        public override BaseCalculateInputControl CreateInputControl()
        {
            // Each call builds a fresh control and hands it this calculator instance, linking the
            // editor back to the calculator that created it.
            return new TangJinInputControl() { Calculator = this };
        }

        public override BaseCalculateConfigControl CreateConfigControl()
        {
            // Same pairing as CreateInputControl, for the configuration editor.
            return new TangJinConfigControl() { Calculator = this };
        }
    }

    /// <summary>
    /// 配置文件
    /// </summary>
    [XmlRoot("Config")]
    public class TangJinConfig : INotifyPropertyChanged
    {
        /// <summary>
        /// 千印价
        /// </summary>
        public decimal Price
        {
            get { return price; }
            set
            {
                // Each setter here raises PropertyChanged only when the value actually changes, so
                // assigning the same value is silent; all fields start at 0.
                if (price != value)
                {
                    price = value;
                    OnPropertyChanged("Price");
                }
            }
        }
        /// <summary>
        /// Calculate multiplies this rate directly by the sheet area in square centimetres to get a
        /// per-sheet price.
        /// </summary>
        private decimal price = 0;

        /// <summary>
        /// 单张最低价
        /// </summary>
        public decimal BasePaperPrice
        {
            get { return basePaperPrice; }
            set
            {
                if (basePaperPrice != value)
                {
                    basePaperPrice = value;
                    OnPropertyChanged("BasePaperPrice");
                }
            }
        }
        /// <summary>
        /// Floor for one sheet's price when IsFuMo is false.
        /// </summary>
        private decimal basePaperPrice = 0;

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
        /// Floor for the whole total, applied after all doublings, when IsFuMo is false.
        /// </summary>
        private decimal baseFee = 0;

        /// <summary>
        /// 覆膜的千印价
        /// </summary>
        public decimal FuMoPrice
        {
            get { return fuMoPrice; }
            set
            {
                if (fuMoPrice != value)
                {
                    fuMoPrice = value;
                    OnPropertyChanged("FuMoPrice");
                }
            }
        }
        /// <summary>
        /// Replaces Price whenever the part's data has IsFuMo set.
        /// </summary>
        private decimal fuMoPrice = 0;

        /// <summary>
        /// 覆膜的单张最低价
        /// </summary>
        public decimal FuMoBasePaperPrice
        {
            get { return fuMoBasePaperPrice; }
            set
            {
                if (fuMoBasePaperPrice != value)
                {
                    fuMoBasePaperPrice = value;
                    OnPropertyChanged("FuMoBasePaperPrice");
                }
            }
        }
        private decimal fuMoBasePaperPrice = 0;

        /// <summary>
        /// 覆膜的最低收费
        /// </summary>
        public decimal FuMoBaseFee
        {
            get { return fuMoBaseFee; }
            set
            {
                if (fuMoBaseFee != value)
                {
                    fuMoBaseFee = value;
                    OnPropertyChanged("FuMoBaseFee");
                }
            }
        }
        private decimal fuMoBaseFee = 0;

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
            // The event is null when nothing subscribes, so it is checked before being invoked.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }


    /// <summary>
    /// 唐金套印数据 
    /// </summary>
    public class TangJinData: INotifyPropertyChanged
    {
        /// <summary>
        /// 宽，厘米为单位
        /// </summary>
        public int Width
        {
            get { return width; }
            set
            {
                if(width != value)
                {
                    width = value;
                    OnPropertyChanged("Width");
                }
            }
        }
        /// <summary>
        /// Width and Height are whole centimetres whose product is the area Calculate prices. A
        /// zero in either gives a per-sheet price of 0 before the per-sheet minimum is applied.
        /// </summary>
        private int width = 0;

        /// <summary>
        /// 长，厘米为单位
        /// </summary>
        public int Height
        {
            get { return height; }
            set
            {
                if(height != value)
                {
                    height = value;
                    OnPropertyChanged("Height");
                }
            }
        }
        private int height = 0;

        /// <summary>
        /// 是否覆膜
        /// </summary>
        public bool IsFuMo
        {
            get { return isFuMo; }
            set
            {
                if(isFuMo != value)
                {
                    isFuMo = value;
                    OnPropertyChanged("IsFuMo");
                }
            }
        }
        /// <summary>
        /// Defaults to false, which is what an empty data string yields, so the standard rates
        /// apply.
        /// </summary>
        private bool isFuMo = false;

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
