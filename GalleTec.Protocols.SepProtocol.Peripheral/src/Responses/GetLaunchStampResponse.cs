/*
 * Read-only launch stamp reply: a 16-bit zone, a record-type byte, a length byte and a fixed
 * 12-byte stamp, 16 payload bytes in total.
 */
using System;
using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams;
using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Data;
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses
{
    public class GetLaunchStampResponse : PeripheralResponseBase
    {
        public const int OssStampLength = 12;

        public LegicLaunchZone Zone { get; private set; }
        public LegicLaunchRecordType RecordType { get; private set; }
        public byte StampLength { get; private set; }
        public string OssStamp { get; private set; }

        public GetLaunchStampResponse() :
            base(CommandCode.GetLaunchStamp, 16)
        {
        }
        
        protected override void SavePayload(CommandWriter writer)
        {
        }

        internal override void LoadPayload(CommandReader reader)
        {
            this.Zone = (LegicLaunchZone) reader.ReadInt(16);
            this.RecordType = (LegicLaunchRecordType) reader.ReadByte();
            this.StampLength = reader.ReadByte();
            // Always reads OssStampLength bytes, whatever StampLength says, and turns them into 24
            // uppercase hex digits without separators.
            this.OssStamp = BitConverter.ToString(reader.ReadBytes(OssStampLength)).Replace("-", "");

        }
    }
}
