/*
 * Data-access-layer exception. Its only constructor takes both a message and the exception that
 * caused it.
 */
using System;

namespace Printery.Common.Exceptions
{
    /// <summary>
    /// 数据访问层的异常
    /// </summary>
    public class DalException : Exception
    {
        public DalException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
