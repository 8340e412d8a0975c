/*
 * Carries command 0x49 with an 8-byte payload holding a password as ASCII bytes from offset 0;
 * SavePayload writes the whole 8-byte buffer.
 */
using GalleTec.Protocols.Utility;
using System;
using System.Text;

namespace GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Commands
{
    public class ResetCountersCommand : DeviceCommand
    {
        private string _password;

        public ResetCountersCommand()
            : base(new byte[8])
        {
            Command = 0x49;
        }

        public string Password
        {
            get { return _password; }
            set
            {
                _password = value;
                // Characters outside ASCII become '?', and a password longer than 8 bytes makes
                // CopyTo throw.
                var raw = Encoding.ASCII.GetBytes(value);
                raw.CopyTo(Data, 0);
            }
        }

        protected override void SavePayload(CommandWriter writer)
        {
            writer.Write(Data);
        }
    }
}
