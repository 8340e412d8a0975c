/*
 * Decodes a 16-byte launch-stamp reply: zone in bytes 0-1, record type at 2, stamp length at 3 and
 * a 12-byte stamp at 4-15.
 */
using System;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Responses
{
    public class GetLaunchStampResponse : DeviceResponse
    {
        public const int MaxStampLength = 12;

        public GetLaunchStampResponse() : base(DeviceCommandResponseCode.GetLaunchStamp, new byte[16])
        {
        }

        public ushort Zone
        {
            get => BitConverter.ToUInt16(this.Data, 0);
        }

        public byte RecordType
        {
            get => this.Data[2];
        }

        public byte StampLength
        {
            get => this.Data[3];
        }

        public string Stamp
        {
            get
            {
                // All twelve bytes are rendered, whatever StampLength says, as 24 uppercase hex
                // digits; for example, bytes 0A FF give "0AFF" followed by the rest.
                byte[] destinationArray = new byte[MaxStampLength];
                Array.Copy((Array)this.Data, 4, (Array)destinationArray, 0, MaxStampLength);
                return BitConverter.ToString(destinationArray).Replace("-", "");
            }
        }
    }
}
