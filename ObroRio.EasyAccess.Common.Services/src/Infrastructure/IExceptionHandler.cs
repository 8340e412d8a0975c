namespace ObroRio.EasyAccess.Common.Services.Infrastructure
{
    using System;

    /// <summary>
    /// Describes the behavior of an exception handler.
    /// </summary>
    public interface IExceptionHandler
    {
        /// <summary>
        /// Handles an exception.
        /// </summary>
        /// <param name="ex">Exception instance to handle.</param>
        void HandleException(Exception ex);

        /// <summary>
        /// Transfer written exceptions from file.
        /// </summary>
        void TransferExceptionsFromFile();
    }
}
