/*
 * Device error reply naming the failed command and its error. A tail follows: a 16-bit file hash,
 * a 16-bit line number and 10 error bytes. If reading any part of the tail throws, all three tail
 * fields fall back to zero or an empty array.
 */
using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Data;
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses
{
    public class ErrorMessageResponse : PeripheralResponseBase
    {
        public ErrorMessageResponse() : base(CommandCode.ErrorMessage, 17)
        {
        }

        public CommandCode FailedCommand { get; set; }

        public CommandError Error { get; set; }
        /// <summary>
        /// Reads the first ErrorData byte, so it throws when the fallback has left ErrorData empty;
        /// check ErrorData.Length before using it.
        /// </summary>
        public CommandErrorSubCode SubCode => (CommandErrorSubCode)ErrorData[0];

        public int FileHash { get; set; }
        public int LineNumber { get; set; }

        public byte[] ErrorData { get; set; }

        protected override void SavePayload(CommandWriter writer)
        {
        }

        internal override void LoadPayload(CommandReader reader)
        {
            this.FailedCommand = (CommandCode)reader.ReadByte();
            this.Error = (CommandError)reader.ReadByte();

            try
            {
                this.FileHash = reader.ReadInt(16);
                this.LineNumber = reader.ReadInt(16);
                this.ErrorData = reader.ReadBytes(10);
            }
            catch
            {
                // All three fields are reset even if FileHash had already been read, so the tail
                // is either complete or absent.
                this.FileHash = 0;
                this.LineNumber = 0;
                this.ErrorData = new byte[0];
            }
        }
    }
}
