/*
 * Prices a post-process whose cost is a single fee entered by the user. Calculate looks up the
 * post-process type, parses the post-process's XML data into a GangDaoBanData, and returns its Fee
 * as the result along with a log entry. If the type is missing or the data cannot be parsed, an
 * error is added and the method returns early. ParseData and SerializeData round-trip the data
 * through XmlSerializeUtils. CreateInputControl gives a GangDaoBanInputControl linked back to this
 * calculator.
 */
using System;
using System.Collections.Generic;
using Printery.Model;
using Torravio.Common.Xml;

namespace Printery.UI.Code.Calculate
{
    public class GangDaoBanCalculator : PostProcessCalculator
    {
        public override CalculateResult Calculate(Processing p, System.Collections.Generic.ICollection<Part> parts, PostProcess postProcess)
        {
            CalculateResult result = new CalculateResult();
            // The type is needed only for the null check and for its Name in the parse error
            // messages. An unknown type stops the method before any parsing.
            var type = Printery.Bll.BllFactory.GetBll<global::Bll.PostProcessTypeBll>().GetPostProcessType(postProcess.PostProcessType);
            if (type == null)
            {
                result.Errors.Add("没找到指定的后加工类型");
                return result;
            }
            GangDaoBanData data;
            try
            {
                // ParseData returns a new zero-fee GangDaoBanData for null or empty data, so
                // missing data yields a result of 0 rather than an error. A bad cast or bad XML
                // lands in the catch.
                data = (GangDaoBanData)ParseData(postProcess.Data);
            }
            catch (Exception ex)
            {
                log.Error("解析" + type.Name + "数据失败", ex);
                result.Errors.Add("错误的" + type.Name + "数据");
                return result;
            }
            if (data == null)
            {
                result.Errors.Add("错误的数据");
                return result;
            }
            result.Logs.Add(string.Format("钢刀版自定价{0}", data.Fee));
            // The result ignores p and parts: a Fee of 120.5 gives a Result of 120.5.
            result.Result = data.Fee;
            return result;
        }

        public override object ParseData(string data)
        {
            if (string.IsNullOrEmpty(data))
                return new GangDaoBanData();
            return XmlSerializeUtils.DeSerialize<GangDaoBanData>(data);
        }

        public override string SerializeData(object data)
        {
            return XmlSerializeUtils.Serialize(data);
        }

        public override string GetDescribe(string data)
        {
            var ret = (GangDaoBanData)ParseData(data);
            return "";

        }

        public override BaseCalculateInputControl CreateInputControl()
        {
            return new GangDaoBanInputControl()
            {
                Calculator=this
            };
        }

        /// <summary>
        /// This calculator has no configuration screen, so callers get null instead of a control.
        /// </summary>
        public override BaseCalculateConfigControl CreateConfigControl()
        {
            return null;
        }
    }

    /// <summary>
    /// Per-post-process data holding only the fee. It raises PropertyChanged so bound controls see
    /// edits.
    /// </summary>
    public class GangDaoBanData : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// 费用
        /// </summary>
        private decimal fee = 0;
        public decimal Fee
        {
            get { return fee; }
            set
            {
                // The event fires only on a real change, so assigning the same value raises
                // nothing.
                if (fee != value)
                {
                    fee = value;
                    OnPropertyChanged("Fee");
                }
            }
        }




        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
