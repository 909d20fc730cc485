/*
 * Base for the business-layer classes. It turns any exception into a BllException, logging only
 * the unexpected ones, and supplies GUID strings without hyphens.
 */
using System;
using Printery.Common.Exceptions;

namespace Printery.Bll
{
    public class BaseBll
    {
        protected static readonly log4net.ILog log = log4net.LogManager.GetLogger("Printery.Bll");

        /// <summary>
        /// 处理异常
        /// </summary>
        protected BllException HandleException(Exception ex)
        {
            return HandleException(ex, null);
        }

        /// <summary>
        /// 处理异常
        /// </summary>
        protected BllException HandleException(Exception ex, string error)
        {
            // Business exceptions pass through unchanged and data-layer ones are wrapped with
            // their own message, unlogged; anything else is logged and wrapped with the given text
            // or a default.
            if (ex is BllException)
                return ex as BllException;
            else if (ex is DalException)
                return new BllException(ex.Message, ex);
            else
            {
                if (log.IsErrorEnabled)
                    log.Error(error ?? "业务层异常", ex);

                return new BllException(error ?? "系统异常，请联系管理员！", ex);
            }
        }



        protected string GetGUID()
        {
            return Guid.NewGuid().ToString("N");
        }
    }
}
