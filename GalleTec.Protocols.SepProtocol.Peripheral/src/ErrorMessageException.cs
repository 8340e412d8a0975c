using System;

using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Data;
using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses;


namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams
{
    /// <summary>
    /// Exception containing error data from a <see cref="ErrorMessageResponse"/>.
    /// </summary>
    public class ErrorMessageException : Exception
    {
        /// <summary>
        /// Kept separately from Response so ToString can tell the response-based constructor from
        /// the message-only one.
        /// </summary>
        private readonly ErrorMessageResponse error;

        /// <summary>
        /// Initializes a new instance of the <see cref="ErrorMessageException" /> class.
        /// </summary>
        /// <param name="error">The error.</param>
        public ErrorMessageException(ErrorMessageResponse error) : base(string.Format("{0} returned {1}", error.FailedCommand, error.Error))
        {
            this.error    = error;
            this.Error    = error.Error;
            this.Response = error;
        }

        public ErrorMessageException(string message) : base(message)
        {
            // No device response exists here, so Response stays null and a generic error code is
            // reported.
            this.Error = CommandError.GeneralErrorHandling;
        }

        /// <summary>
        /// Gets the error code.
        /// </summary>
        /// <value>The error.</value>
        public CommandError Error  { get; private set; }

        /// <summary>
        /// Gets the error message response.
        /// </summary>
        /// <value>The response.</value>
        public ErrorMessageResponse Response { get; private set; }

        public override string ToString()
        {
            if (this.error is null)
            {
                return base.ToString();
            }
            else
            {
                // The detailed form adds line number, file hash and the error bytes as hex, for
                // example "01-A2-FF".
                return $"{this.error.FailedCommand} returned {this.error.Error} at line {this.error.LineNumber}:{this.error.FileHash} \n{BitConverter.ToString(this.error.ErrorData)}\n{StackTrace}";
            }
        }
    }
}
