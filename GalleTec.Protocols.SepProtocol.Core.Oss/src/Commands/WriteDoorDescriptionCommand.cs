/*
 * Carries code 0x0A with a fixed 200-byte payload holding the UTF-8 door description from offset
 * 0, written whole by SavePayload.
 */
using GalleTec.Protocols.Utility;
using System;
using System.Linq;
using System.Text;

namespace GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Commands
{
    public sealed class WriteDoorDescriptionCommand : DeviceCommand
    {
        private string _description;

        public string Description
        {
            get => _description;
            set
            {
                _description = value;
                // Take(200) keeps the bytes inside the 200-byte buffer, so a longer text is cut
                // rather than overflowing.
                Encoding.UTF8.GetBytes(value).Take(200).ToArray().CopyTo(this.Data, 0);
            }
        }

        public WriteDoorDescriptionCommand()
            : base(new byte[200])
        {
            Command = 0x0A;
        }

        protected override void SavePayload(CommandWriter writer)
        {
            writer.Write(Data);
        }
       
    }
}
