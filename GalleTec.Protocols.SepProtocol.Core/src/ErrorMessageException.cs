/*
 * Exception that carries either a device error reply with its CommandError, or only a message, in
 * which case Error is CommandError.GeneralError and no reply is attached.
 */
using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Data;
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Responses;
using System;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams
{
    public class ErrorMessageException : Exception
    {
        private readonly ErrorMessageResponse error;

        public CommandError Error { get; private set; }

        public ErrorMessageResponse Response { get; private set; }

        public ErrorMessageException(ErrorMessageResponse error)
        {
            this.error = error;
            this.Error = error.CommandError;
            this.Response = error;
        }

        /// <summary>
        /// Response and the private error field stay null here, so ToString falls back to the base
        /// text.
        /// </summary>
        public ErrorMessageException(string message)
          : base(message)
        {
            this.Error = CommandError.GeneralError;
        }

        public override string ToString()
        {
            if (this.error == null)
                return base.ToString();
            // Formats the failed command, the error code, the line number and file hash, the error
            // bytes as dash-separated hex, and then the stack trace.
            return string.Format("{0} returned {1} at line {2}:{3} \n{4}\n{5}", (object)this.error.FailedCommand, (object)this.error.CommandError, (object)this.error.LineNumber, (object)this.error.FileHash, (object)BitConverter.ToString(this.error.ErrorData), (object)this.StackTrace);
        }
    }
}
