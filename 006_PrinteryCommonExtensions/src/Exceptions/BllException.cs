/*
 * Business-layer exception whose message is meant to be shown to the user. The second constructor
 * also keeps the cause as InnerException.
 */
using System;

namespace Printery.Common.Exceptions
{
    /// <summary>
    /// 业务逻辑层的异常，其消息显示给用户
    /// </summary>
    public class BllException : Exception
    {
        public BllException(string message)
            : base(message)
        {
        }

        public BllException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
