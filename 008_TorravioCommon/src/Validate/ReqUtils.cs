/*
 * Reads parameters of the current HTTP request. Both methods return null when there is no current
 * HttpContext, for example outside a request.
 */
using System.Web;

namespace Torravio.Common.Validate
{
    /// <summary>
    /// 读取当前请求的参数（QueryString、Form、Cookies、ServerVariables）
    /// </summary>
    public static class ReqUtils
    {
        public static string Param(string name)
        {
            HttpContext context = HttpContext.Current;
            // Request.Params joins values given more than once under one name with commas, while
            // GetValues returns them separately.
            return context == null ? null : context.Request.Params[name];
        }

        public static string[] GetValues(string name)
        {
            HttpContext context = HttpContext.Current;
            return context == null ? null : context.Request.Params.GetValues(name);
        }
    }
}
