/*
 * A thin instance wrapper over one log4net logger named Update; each method forwards to its Error.
 */
using System;
using log4net;

namespace ObraRen.Update
{
    public class Logger
    {
        private static readonly ILog log = LogManager.GetLogger("Update");

        public void Error(string message) { log.Error(message); }

        public void Error(string message, Exception ex) { log.Error(message, ex); }

        public void Error(Exception ex) { log.Error(ex.Message, ex); }
    }
}
