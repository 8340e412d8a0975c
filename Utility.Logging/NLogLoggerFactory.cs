/*
 * Implements the logging contract on top of NLog. The factory wraps an NLog logger from
 * LogManager: by name, by a type's full name, or for the class found one stack frame above
 * GetCurrentInstanceLogger. NLogLogger inherits the factory, so any logger can hand out others.
 * Each of its twelve level methods goes through one private Log method, which checks the level,
 * formats only when parameters are given and writes a single event under the logger's own name.
 */
using System;
using System.Diagnostics;
using NLog;

namespace Utility.Logging
{
    /// <summary>Loggers backed by NLog; a logger's name is the NLog logger's name.</summary>
    public class NLogLoggerFactory : ILoggerFactory
    {
        public ILogger GetLogger(string name) => new NLogLogger(LogManager.GetLogger(name));

        /// <summary>
        /// FullName includes the namespace, for example Utility.Logging.NLogLoggerFactory, and uses
        /// a '+' before the name of a nested type.
        /// </summary>
        public ILogger GetLogger(Type type) => GetLogger(type.FullName);

        public ILogger GetCurrentInstanceLogger()
        {
            // Frame 1 is the method that called GetCurrentInstanceLogger, also when it is called
            // on an NLogLogger, which does not override it. Without a declaring type, the
            // factory's own name is used.
            var caller = new StackFrame(1, false).GetMethod()?.DeclaringType;
            return caller == null ? GetLogger(nameof(NLogLoggerFactory)) : GetLogger(caller);
        }
    }

    /// <summary>
    /// Deriving from the factory provides the ILoggerFactory members that ILogger requires; the
    /// factory holds no state.
    /// </summary>
    internal class NLogLogger : NLogLoggerFactory, ILogger
    {
        private readonly Logger logger;

        public NLogLogger(Logger logger)
        {
            this.logger = logger;
        }

        public string Name => logger.Name;

        public bool IsTraceEnabled => logger.IsTraceEnabled;
        public bool IsDebugEnabled => logger.IsDebugEnabled;
        public bool IsInfoEnabled => logger.IsInfoEnabled;
        public bool IsWarnEnabled => logger.IsWarnEnabled;
        public bool IsErrorEnabled => logger.IsErrorEnabled;
        public bool IsFatalEnabled => logger.IsFatalEnabled;

        public void Trace(string message, params object[] parameters) => Log(LogLevel.Trace, null, message, parameters);
        public void Trace(Exception exception, string message, params object[] parameters) => Log(LogLevel.Trace, exception, message, parameters);
        public void Debug(string message, params object[] parameters) => Log(LogLevel.Debug, null, message, parameters);
        public void Debug(Exception exception, string message, params object[] parameters) => Log(LogLevel.Debug, exception, message, parameters);
        public void Info(string message, params object[] parameters) => Log(LogLevel.Info, null, message, parameters);
        public void Info(Exception exception, string message, params object[] parameters) => Log(LogLevel.Info, exception, message, parameters);
        public void Warn(string message, params object[] parameters) => Log(LogLevel.Warn, null, message, parameters);
        public void Warn(Exception exception, string message, params object[] parameters) => Log(LogLevel.Warn, exception, message, parameters);
        public void Error(string message, params object[] parameters) => Log(LogLevel.Error, null, message, parameters);
        public void Error(Exception exception, string message, params object[] parameters) => Log(LogLevel.Error, exception, message, parameters);
        public void Fatal(string message, params object[] parameters) => Log(LogLevel.Fatal, null, message, parameters);
        public void Fatal(Exception exception, string message, params object[] parameters) => Log(LogLevel.Fatal, exception, message, parameters);

        private void Log(LogLevel level, Exception exception, string message, object[] parameters)
        {
            // Returning here means a disabled level never pays for string.Format.
            if (!logger.IsEnabled(level)) return;
            // Without parameters, including a single null argument that arrives as a null array,
            // the message is written as is, so braces need no escaping. With parameters,
            // Info("Saved {0} rows", 3) writes "Saved 3 rows".
            var text = parameters == null || parameters.Length == 0 ? message : string.Format(message, parameters);
            // The text is already formatted, so the event gets no format provider or arguments;
            // exception is null for the overloads that take none.
            logger.Log(LogEventInfo.Create(level, logger.Name, exception, null, text));
        }
    }
}
