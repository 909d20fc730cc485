/*
 * Prices one print art on a part. Calculate finds the art and picks a pricing rule, falling back
 * from the customer-and-machine rule to broader rules. It deserializes that rule's XML into
 * YaWenConfig and the part's art data into YaWenData, then charges per started thousand sheets at
 * the price for the part's open size. Each step adds a line to result.Logs, and any failure adds
 * to result.Errors and returns at once. ParseData and SerializeData convert YaWenData to and from
 * the string stored on PartArt, and the two Create methods return editor controls that point back
 * to this calculator.
 */
using System;
using System.Linq;
using Printery.Bll;
using Printery.Model;
using Torravio.Common.Xml;
using Bll;

namespace Printery.UI.Code.Calculate
{
    public class YaWenCalculator : PartArtCalculator
    {

        /// <summary>
        /// Result is only assigned once every lookup and parse has succeeded, so callers should
        /// check Errors before using it.
        /// </summary>
        public override CalculateResult Calculate(Processing p, Part part, PartArt partArt)
        {
            CalculateResult result = new CalculateResult();

            PrintArts printArt = null;

            PrintArtsBll artBll = BllFactory.GetBll<PrintArtsBll>();
            printArt = artBll.GetPrintArts(partArt.Art);

            if (printArt == null)
            {
                result.Errors.Add("没找到指定的印刷工艺");
                return result;
            }

            int machine = part.Machine;

            int customer = p.Customer;

            PrintArtsCalculateBll calBll = BllFactory.GetBll<PrintArtsCalculateBll>();
            // Lookup falls back in up to three steps, e.g. customer 12 on machine 3 tries (machine
            // 3, customer 12), then (3, 0), then (0, 0). customer and machine keep the values of
            // the step that matched, and GetConfigSourceDescribe reports them.
            PrintArtsCalculate cal = calBll.GetPrintArtsCalculateByPrintArtsMachine(partArt.Art, machine, customer);

            if (cal == null && customer > 0)
            {
                customer = 0;
                cal = calBll.GetPrintArtsCalculateByPrintArtsMachine(partArt.Art, machine, customer);
            }

            if (cal == null && machine > 0)
            {
                machine = 0;
                cal = calBll.GetPrintArtsCalculateByPrintArtsMachine(partArt.Art, machine, customer);
            }

            if (cal == null) //如果还是没有找到，说明没有进行设置
            {
                result.Errors.Add("没有配置" + printArt.Name + "费用计算规则");
                return result;
            }

            YaWenConfig artConfig = null;
            try
            {
                artConfig = XmlSerializeUtils.DeSerialize<YaWenConfig>(cal.Config);
            }
            catch (Exception ex)
            {
                log.Error("解析" + printArt.Name + "计算规则失败", ex);
                result.Errors.Add("错误的" + printArt.Name + "计算规则");
                return result;
            }

            result.Logs.Add(GetConfigSourceDescribe(customer, machine, printArt.Name));


            //解析工艺数据
            YaWenData artData = null;
            try
            {
                // ParseData turns empty data into a default YaWenData with IsDouble false instead
                // of deserializing it.
                artData = (YaWenData)ParseData(partArt.Data);
            }
            catch (Exception ex)
            {
                log.Error( "解析" + printArt.Name + "数据失败", ex);
                result.Errors.Add("错误的" + printArt.Name + "数据");
                return result;
            }

            // When IsNeedSplit is set, the sheet count is doubled before rounding to thousands,
            // e.g. 1200 becomes 2400.
            int paper = PartCalculateExtension.GetJustPaperAmount(part);
            if (part.IsNeedSplit)
            {
                paper *= 2;
                result.Logs.Add(String.Format("因为需要剖开后加工，印张数翻倍后为{0}",paper));
            }

            // Rounds up to whole thousands: 2400 gives 2 with a remainder of 400, so 3 thousands
            // are charged. An exact 2000 stays 2 and logs nothing, and 0 sheets gives 0.
            int thousandPaper = paper / 1000;
            if (paper % 1000 > 0)
            {
                thousandPaper++;
                result.Logs.Add(String.Format("{0}按{1}千张算", paper,thousandPaper));
            }

            decimal price = 0;
            // Only the first price entry with a matching OpenSize is used. Prices is never null
            // here because its getter creates an empty collection.
            var priceConfigs = artConfig.Prices.Where(d => d.OpenSize == part.OpenSize);
            var priceConfig = priceConfigs.FirstOrDefault();
            if (priceConfig == null)
            {
                result.Errors.Add("没找到相应开度的价格设置");
                return result;
            }
            else
            {
                price = priceConfig.Price;

                // Worked example: 3 thousands at price 40 gives 120, doubled to 240 for
                // double-sided. With BaseFee 300 the charge is raised to 300. The minimum is
                // checked after doubling, so it bounds the final amount.
                result.Result = thousandPaper * price;
                result.Logs.Add(String.Format("[千印价]{0}*[千张数]{1}={2}", price, thousandPaper, result.Result));

                if (artData.IsDouble)
                {
                    result.Result *= 2;
                    result.Logs.Add("双面乘以2，" + result.Result);
                }


                if (result.Result < artConfig.BaseFee)
                {
                    result.Logs.Add(String.Format("{0}小于最低费用{1}，收取最低费用{1}",result.Result,artConfig.BaseFee));
                    result.Result = artConfig.BaseFee;
                }

                return result;
            }
        }

        /// <summary>
        /// Null or empty data yields a fresh YaWenData, so an art saved without data prices as
        /// single-sided.
        /// </summary>
        public override object ParseData(string data)
        {
            if (String.IsNullOrEmpty(data))
                return new YaWenData();
            else
                return XmlSerializeUtils.DeSerialize<YaWenData>(data);
        }

        public override string SerializeData(object data)
        {
            return XmlSerializeUtils.Serialize(data);
        }

        /// <summary>
        /// Returns the double-sided label when IsDouble is set and an empty string otherwise.
        /// </summary>
        public override string GetDescribe(string data)
        {
            YaWenData artData = (YaWenData)ParseData(data);
            return artData.IsDouble?"双面":"";
        }

        /// <summary>
        /// Both factories set Calculator on the new control, giving it a reference back to this
        /// calculator.
        /// </summary>
        public override BaseCalculateInputControl CreateInputControl()
        {
            return new YaWenInputControl()
            {
                Calculator = this
            };
        }

        public override BaseCalculateConfigControl CreateConfigControl()
        {
            return new YaWenConfigControl()
            {
                Calculator = this
            };
        }
    }

    /// <summary>
    /// XmlRoot names the serialized root element Config, so stored rule XML needs that root to
    /// deserialize into this type.
    /// </summary>
    [System.Xml.Serialization.XmlRoot("Config")]
    public class YaWenConfig : System.ComponentModel.INotifyPropertyChanged
    {

        private System.Collections.ObjectModel.ObservableCollection<YaWenPriceConfig> prices = null;
        /// <summary>
        /// The getter creates an empty collection on first access, so Calculate never sees null.
        /// The setter compares by reference, so assigning a different collection with equal
        /// contents still raises PropertyChanged.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<YaWenPriceConfig> Prices
        {
            get
            {
                if (prices == null)
                    prices = new System.Collections.ObjectModel.ObservableCollection<YaWenPriceConfig>();
                return this.prices;
            }
            set
            {
                if ((object.ReferenceEquals(this.prices, value) != true))
                {
                    this.prices = value;
                    this.OnPropertyChanged("Prices");
                }
            }
        }

        private decimal baseFee = 0;
        /// <summary>
        /// Minimum charge; at its default of 0 it never raises a non-negative result.
        /// </summary>
        public decimal BaseFee
        {
            get
            {
                return this.baseFee;
            }
            set
            {
                if ((this.baseFee != value))
                {
                    this.baseFee = value;
                    this.OnPropertyChanged("BaseFee");
                }
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The null check covers the case where nothing has subscribed to PropertyChanged yet.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

    public class YaWenPriceConfig : System.ComponentModel.INotifyPropertyChanged
    {
        private int openSize;
        public int OpenSize
        {
            get
            {
                return this.openSize;
            }
            set
            {
                if ((this.openSize != value))
                {
                    this.openSize = value;
                    this.OnPropertyChanged("OpenSize");
                }
            }
        }

        private decimal price;
        public decimal Price
        {
            get
            {
                return this.price;
            }
            set
            {
                if ((this.price != value))
                {
                    this.price = value;
                    this.OnPropertyChanged("Price");
                }
            }
        }

        /// <summary>
        /// Entries are equal when OpenSize matches, whatever their Price. Collection lookups such
        /// as Contains or Remove therefore treat two entries for the same open size as the same
        /// entry.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (object.ReferenceEquals(obj, this))
            {
                return true;
            }
            YaWenPriceConfig item = obj as YaWenPriceConfig;
            if ((item == null))
            {
                return false;
            }

            if (item.OpenSize != this.OpenSize)
                return false;

            return true;
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <summary>
    /// Per-part options for this art, carried as serialized text in PartArt.Data; IsDouble doubles
    /// the computed charge.
    /// </summary>
    public class YaWenData : System.ComponentModel.INotifyPropertyChanged
    {
        private bool isDouble;
        public bool IsDouble
        {
            get
            {
                return this.isDouble;
            }
            set
            {
                if ((this.isDouble != value))
                {
                    this.isDouble = value;
                    this.OnPropertyChanged("IsDouble");
                }
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
