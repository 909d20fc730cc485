/*
 * Exception type for a connection that could not be established; its three constructors only pass
 * their arguments on to the matching Exception base constructors.
 */
using System;

namespace Update.Common
{
    /// <summary>
    /// 错误：无法建立连接
    /// </summary>
    public class ConnectionFailException : Exception
    {
        public ConnectionFailException()
            : base()
        {
        }
        public ConnectionFailException(string message)
            : base(message)
        {
        }
        public ConnectionFailException(string message, Exception innerException)
            : base(message, innerException)
        {

        }
    }
}
