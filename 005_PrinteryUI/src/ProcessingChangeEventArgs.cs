/*
 * Event data pairing an updated Processing object with the name of the property that changed.
 */
using System;
using System.Windows.Controls;
using Printery.Model;
using Printery.Bll;
using Torravio.Common;
using System.Windows;
using Torravio.Common.Xml;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;

namespace Printery.UI
{
    /// <summary>
    /// ProcessingChangeEventArgs 的摘要说明
    /// </summary>
    public class ProcessingChangeEventArgs : System.EventArgs
    {
        #region 属性

        private Processing _new;

        private string _PropertyName;
        /// <summary>
        /// 更新后的加工定义
        /// </summary>
        public Processing New
        {
            get { return _new; }
            // The setters store whatever they are given without checks, so New and PropertyName
            // can be null.
            set { _new = value; }
        }
        /// <summary>
        /// 加工定义更改值
        /// </summary>
        public string PropertyName
        {
            get { return _PropertyName; }
            set { _PropertyName = value; }
        }
        #endregion
    }
}
