/*
 * Reads a 200-byte UTF-8 door name and trims trailing spaces and NUL padding. Multi-byte
 * characters mean the name can be shorter than 200 characters.
 */
using System;
using System.Text;
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Responses
{
    public class ReadDoorDescriptionResponse : DeviceResponse
    {
        public ReadDoorDescriptionResponse()
        {
        }

        public String DoorName { get; private set; }

        internal override void LoadPayload(CommandReader reader)
        {
            DoorName = Encoding.UTF8.GetString(reader.ReadBytes(200)).TrimEnd(' ', '\0');
        }
    }
}
