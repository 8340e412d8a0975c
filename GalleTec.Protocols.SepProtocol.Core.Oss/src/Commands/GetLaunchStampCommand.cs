/*
 * Builds command 0x06 with a one-byte buffer handed to the base; the caller's Index is the whole
 * payload, written as an 8-bit field by SavePayload and read back as one byte by LoadPayload.
 */
using GalleTec.Protocols.Utility;
using System;

namespace GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Commands
{
    public class GetLaunchStampCommand : DeviceCommand
    {
        public GetLaunchStampCommand()
            : base(new byte[1])
        {
            Command = 0x06;
        }
        public byte Index { get; set; }

        protected override void SavePayload(CommandWriter writer)
        {
            writer.Write(Index, 8);
        }

        internal override void LoadPayload(CommandReader reader)
        {
            Index = reader.ReadByte();
        }
    }
}
