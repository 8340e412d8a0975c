/*
 * Parses a launch stamp reply: a 16-bit zone, a record type byte, a length byte, and then always
 * 12 stamp bytes. The stamp becomes 24 uppercase hex characters whatever StampLength says.
 */
using System;
using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Data;
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Responses
{
    public class GetLaunchStampResponse : DeviceResponse
    {
        public const int OssStampLength = 12;

        public LegicLaunchZone Zone { get; private set; }

        public LegicLaunchRecordType RecordType { get; private set; }

        public byte StampLength { get; private set; }

        public string OssStamp { get; private set;}

        internal override void LoadPayload (CommandReader reader)
        {
            // These casts are unchecked, so values missing from the enums are kept as plain
            // numbers.
            Zone = (LegicLaunchZone)reader.ReadInt (16);
            RecordType = (LegicLaunchRecordType)reader.ReadByte ();
            StampLength = reader.ReadByte ();
            OssStamp = BitConverter.ToString (reader.ReadBytes (OssStampLength)).Replace ("-", "");
        }
    }
}
