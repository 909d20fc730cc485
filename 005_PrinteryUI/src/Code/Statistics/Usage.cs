using System;
using System.Collections.Generic;
using Printery.Model;

namespace Printery.UI.Code.Statistics
{
    /// <summary>
    /// 每次程序的使用记录
    /// </summary>
    [Serializable]
    public class Usage
    {
        //使用序号
        private int _usageId;

        /// <summary>
        /// 使用序号
        /// </summary>
        public int UsageID
        {
            get { return _usageId; }
            set { _usageId = value; }
        }

        /// <summary>
        /// 计算机对应的客户端编码
        /// </summary>
        private String _guId;

        /// <summary>
        /// 计算机对应的客户端编码
        /// </summary>
        public String GUID
        {
            get { return _guId; }
            set { _guId = value; }
        }

        /// <summary>
        /// 平台版本
        /// </summary>
        private String _version;

        /// <summary>
        /// 平台版本
        /// </summary>
        public String Version
        {
            get { return _version; }
            set { _version = value; }
        }

        /// <summary>
        /// 对应的免费客户序号
        /// </summary>
        private int _freeCustomerId;

        /// <summary>
        /// 对应的免费客户序号
        /// </summary>
        public int FreeCustomerID
        {
            get { return _freeCustomerId; }
            set { _freeCustomerId = value; }
        }

        /// <summary>
        /// 用户QQ
        /// </summary>
        private String _qq;

        /// <summary>
        /// 用户QQ
        /// </summary>
        public String QQ
        {
            get { return _qq; }
            set { _qq = value; }
        }

        /// <summary>
        /// 用户QQ上次更新的时间
        /// </summary>
        private DateTime? _qqLastTime;

        /// <summary>
        /// 用户QQ上次更新的时间
        /// </summary>
        public DateTime? QQLastTime
        {
            // Nullable, so a record can exist without a known QQ update time.
            get { return _qqLastTime; }
            set { _qqLastTime = value; }
        }

        /// <summary>
        /// 程序使用的开始时间
        /// </summary>
        private DateTime _beginTime;

        /// <summary>
        /// 程序使用的开始时间
        /// </summary>
        public DateTime BeginTime
        {
            get { return _beginTime; }
            set { _beginTime = value; }
        }

        /// <summary>
        /// 程序使用的结束时间
        /// </summary>
        private DateTime? _endTime;

        /// <summary>
        /// 程序使用的结束时间
        /// </summary>
        public DateTime? EndTime
        {
            // Nullable, so a record can exist before an end time is set, unlike BeginTime.
            get { return _endTime; }
            set { _endTime = value; }
        }

        /// <summary>
        /// 当前功能的使用情况记录
        /// </summary>
        private FunctionUsage _currentFunction;

        /// <summary>
        /// 当前功能的使用情况记录
        /// </summary>
        public FunctionUsage CurrentFunction
        {
            // Kept apart from Functions. Nothing here adds it to that list.
            get { return _currentFunction; }
            set { _currentFunction = value; }
        }

        /// <summary>
        /// 本次使用的功能
        /// </summary>
        private List<FunctionUsage> _functions;

        /// <summary>
        /// 本次使用的功能
        /// </summary>
        public List<FunctionUsage> Functions
        {
            // Nothing here initialises the list, so it stays null until it is assigned.
            get { return _functions; }
            set { _functions = value; }
        }
    }
}
