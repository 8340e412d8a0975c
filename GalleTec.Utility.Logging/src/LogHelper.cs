/*
 * Adds two kinds of NLog helpers: extension methods that log an exception with a formatted message
 * at a given level, and factories that return loggers named after a type. Each level-specific
 * method passes its level to Log, which checks that level before formatting. CreateLogger returns
 * Microsoft.Extensions.Logging loggers whose output also goes to NLog.
 */
using Microsoft.Extensions.Logging;
using System;
using NLog;
using NLog.Extensions.Logging;
using LogLevel = NLog.LogLevel;

namespace GalleTec.Utility.Logging
{
    public static class LoggerExtensions
    {

        #region Logger Exception Extensions

        public static void Trace(this Logger logger, Exception exception, string format, params Object[] args)
        {
            logger.Log(LogLevel.Trace, exception, format, args);
        }

        public static void Debug(this Logger logger, Exception exception, string format, params Object[] args)
        {
            logger.Log(LogLevel.Debug, exception, format, args);
        }

        public static void Info(this Logger logger, Exception exception, string format, params Object[] args)
        {
            logger.Log(LogLevel.Info, exception, format, args);
        }

        public static void Warn(this Logger logger, Exception exception, string format, params Object[] args)
        {
            logger.Log(LogLevel.Warn, exception, format, args);
        }

        public static void Error(this Logger logger, Exception exception, string format, params Object[] args)
        {
            logger.Log(LogLevel.Error, exception, format, args);
        }

        public static void Log(this Logger logger, LogLevel level, Exception exception, string format, params Object[] args)
        {
            // The message is formatted only when the level is enabled. A disabled level skips
            // string.Format, so it costs nothing and cannot throw a format error.
            if (logger.IsEnabled(level))
            {
                // string.Format throws FormatException when format names an index past args, for
                // example "{1}" with one argument.
                logger.LogException(level, string.Format(format, args), exception);
            }
        }

        #endregion

    }
    public static class LogHelper
    {
        public static Logger GetLogger<T>()
        {
            // Goes through typeof(T), so both overloads give a type the same logger name.
            return GetLogger(typeof(T));
        }
        public static Logger GetLogger(Type type)
        {
            // The logger name is the namespace-qualified type name, for example
            // GalleTec.Utility.Logging.LogHelper.
            return LogManager.GetLogger(type.FullName);
        }


        /// <summary>
        /// One factory is shared by all callers of CreateLogger. It writes to NLog, as GetLogger's loggers do.
        /// </summary>
        private static readonly LoggerFactory loggerFactory = new LoggerFactory(new[] { new NLogLoggerProvider() });

        public static ILogger<T> CreateLogger<T>()
        {
            return loggerFactory.CreateLogger<T>();
        }
    }
}
