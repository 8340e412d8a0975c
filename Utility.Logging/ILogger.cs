/*
 * Defines the logging contract: a factory hands out named loggers, and every logger is itself a
 * factory, so code holding one can get further loggers by name, by type or for its calling class.
 * Each level has an enabled flag and two write methods, one of which also takes an exception.
 */
using System;

namespace Utility.Logging
{
    /// <summary>Hands out loggers by name or type.</summary>
    public interface ILoggerFactory
    {
        ILogger GetLogger(string name);

        ILogger GetLogger(Type type);

        /// <summary>The logger named after the class that calls this method.</summary>
        ILogger GetCurrentInstanceLogger();
    }

    /// <summary>A named logger; messages are format strings with their parameters.</summary>
    public interface ILogger : ILoggerFactory
    {
        string Name { get; }

        /// <summary>
        /// Checking the flag first lets a caller skip building costly parameters when that level is
        /// off.
        /// </summary>
        bool IsTraceEnabled { get; }
        bool IsDebugEnabled { get; }
        bool IsInfoEnabled { get; }
        bool IsWarnEnabled { get; }
        bool IsErrorEnabled { get; }
        bool IsFatalEnabled { get; }

        void Trace(string message, params object[] parameters);
        void Trace(Exception exception, string message, params object[] parameters);
        void Debug(string message, params object[] parameters);
        void Debug(Exception exception, string message, params object[] parameters);
        void Info(string message, params object[] parameters);
        void Info(Exception exception, string message, params object[] parameters);
        void Warn(string message, params object[] parameters);
        void Warn(Exception exception, string message, params object[] parameters);
        void Error(string message, params object[] parameters);
        void Error(Exception exception, string message, params object[] parameters);
        void Fatal(string message, params object[] parameters);
        void Fatal(Exception exception, string message, params object[] parameters);
    }
}
