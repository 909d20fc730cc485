using Printery.Model;

namespace Printery.UI.Code.Calculate
{
    /// <summary>
    /// 订单修改访问接口，实现于能重算费用的控件
    /// </summary>
    public interface IProcessingChangeVisitor
    {
        /// <summary>
        /// 订单修改了
        /// </summary>
        /// <param name="processing">新订单</param>
        /// <param name="propertyName">发生修改的属性名称</param>
        void ProcessingChanged(Processing processing, string propertyName);
    }
}
