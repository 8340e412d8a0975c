/*
 * Implements the logging interface as a no-op. Every log method discards its message, exception
 * and parameters, every Is...Enabled flag reports false, and every logger lookup returns this same
 * instance, so callers can log without checks and without a real backend.
 */
using System;
using Utility.Logging;

namespace ObroRio.EasyAccess.Common.Services.Utils
{
    /// <summary>
    /// An implementation of the <see cref="ILogger"/> that does not perform any task at all.
    /// </summary>
    public class NullLogger : ILogger
    {
        /// <summary>
        /// Each overload ignores all its arguments, so the parameters are never formatted into the
        /// message.
        /// </summary>
        public void Debug(string message, params object[] parameters) { }

        public void Debug(Exception exception, string message, params object[] parameters) { }

        public void Error(string message, params object[] parameters) { }

        public void Error(Exception exception, string message, params object[] parameters) { }

        public void Fatal(string message, params object[] parameters) { }

        public void Fatal(Exception exception, string message, params object[] parameters) { }

        public void Info(string message, params object[] parameters) { }

        public void Info(Exception exception, string message, params object[] parameters) { }

        public void Trace(string message, params object[] parameters) { }

        public void Trace(Exception exception, string message, params object[] parameters) { }

        public void Warn(string message, params object[] parameters) { }

        public void Warn(Exception exception, string message, params object[] parameters) { }

        /// <summary>
        /// Returns itself rather than a new logger, so any logger obtained from a NullLogger stays
        /// silent.
        /// </summary>
        public ILogger GetCurrentInstanceLogger()
        {
            return this;
        }

        /// <summary>
        /// The type is ignored, and the returned logger's Name remains NullLogger.
        /// </summary>
        public ILogger GetLogger(Type type)
        {
            return this;
        }

        public ILogger GetLogger(string name)
        {
            return this;
        }

        /// <inheritdoc />
        public bool IsDebugEnabled => false;

        /// <inheritdoc />
        public bool IsErrorEnabled => false;

        /// <inheritdoc />
        public bool IsFatalEnabled => false;

        /// <inheritdoc />
        public bool IsInfoEnabled => false;

        /// <inheritdoc />
        public bool IsTraceEnabled => false;

        /// <inheritdoc />
        public bool IsWarnEnabled => false;

        /// <inheritdoc />
        public string Name => nameof(NullLogger);
    }
}
