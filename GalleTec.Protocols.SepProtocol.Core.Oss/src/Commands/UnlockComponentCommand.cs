/*
 * Carries command 0x03 with an 8-byte payload holding a password as ASCII bytes from offset 0;
 * SavePayload writes the whole 8-byte buffer.
 */
using GalleTec.Protocols.Utility;
using System;
using System.Text;

namespace GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Commands
{
    public class UnlockComponentCommand : DeviceCommand
    {
        private string _password;

        public UnlockComponentCommand()
            : base(new byte[8])
        {
            Command = 0x03;
        }

        public string Password
        {
            get => _password;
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
