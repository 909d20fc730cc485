/*
 * Makes Validator read its input from the current request, through a nested getter that forwards
 * single and multiple values to ReqUtils.
 */
using System.Web;
using Torravio.Common.Validate;
using System.Web.UI;

namespace Torravio.Common.Web
{
    public class RequestValidator : Validator
    {
        static RequestValidator()
        {
            // Runs once, before RequestValidator is first used, and replaces the getter shared by
            // all code using Validator.
            Validator.getter = new RequestValueGetter();
        }

        /// <summary>
        /// 从Request.Param中获取参数的方法
        /// </summary>
        private class RequestValueGetter : IValueGetter
        {
            #region IValueGetter Members

            public string GetValue(string name)
            {
                return ReqUtils.Param(name);
            }
            #endregion
            #region IValueGetter 成员

            public string[] GetValues(string name)
            {
                return ReqUtils.GetValues(name);
            }
            #endregion

        }
    }
}
