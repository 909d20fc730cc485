using System;

namespace Printery.UI.Code.Statistics
{
    /// <summary>
    /// Serializable pair of a function ID and its name. Both stay at 0 and null until set.
    /// </summary>
    [Serializable]
    public class Function
    {
        /// <summary>
        /// 功能ID
        /// </summary>
        public int FunctionID { get; set; }

        /// <summary>
        /// 功能名称
        /// </summary>
        public string Name { get; set; }
    }

    /// <summary>
    /// One record per free-edition install, keyed by the machine GUID and holding the registrant's
    /// contact details. It is Serializable, so renaming or removing a property changes the stored
    /// form. KnowWay, RegistTime and LastUseTime stay null until set; IsRegistry and IsUpload start
    /// false.
    /// </summary>
    [Serializable]
    public class FreeCustomer
    {
        /// <summary>
        /// ID
        /// </summary>
        public int FreeCustomerID { get; set; }

        /// <summary>
        /// 机器标识
        /// </summary>
        public string GUID { get; set; }

        /// <summary>
        /// 公司名称
        /// </summary>
        public string Company { get; set; }

        /// <summary>
        /// 联系人
        /// </summary>
        public string Linkman { get; set; }

        /// <summary>
        /// 联系电话
        /// </summary>
        public string Linktel { get; set; }

        /// <summary>
        /// 电子邮件
        /// </summary>
        public string Email { get; set; }

        /// <summary>
        /// 地址
        /// </summary>
        public string Address { get; set; }

        /// <summary>
        /// QQ
        /// </summary>
        public string QQ { get; set; }

        /// <summary>
        /// 知晓途径
        /// </summary>
        public KnowWay? KnowWay { get; set; }

        /// <summary>
        /// 其他知晓途径
        /// </summary>
        public string OtherKnowWay { get; set; }

        /// <summary>
        /// 是否已经注册
        /// </summary>
        public bool IsRegistry { get; set; }

        /// <summary>
        /// 使用的QQ账号
        /// </summary>
        public string UsedQQ { get; set; }

        /// <summary>
        /// 使用的网站账号
        /// </summary>
        public string UsedSite { get; set; }

        /// <summary>
        /// 注册时间
        /// </summary>
        public DateTime? RegistTime { get; set; }

        /// <summary>
        /// 软件版本
        /// </summary>
        public string SoftVersion { get; set; }

        /// <summary>
        /// IP地址
        /// </summary>
        public string IP { get; set; }

        /// <summary>
        /// 最后使用时间
        /// </summary>
        public DateTime? LastUseTime { get; set; }

        /// <summary>
        /// 是否已经上传
        /// </summary>
        public bool IsUpload { get; set; }
    }
}
