/*
 * Carries code 0xEC with a raw payload whose first three bytes hold a little-endian address;
 * SavePayload writes the whole Data buffer as is, and LoadPayload replaces Data with the bytes it
 * reads.
 */
using GalleTec.Protocols.Utility;
using GalleTec.Utility.Core.Converter;
using GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams;

namespace GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Commands
{
    public class UpdateFramesCommand : DeviceCommand
    {
        public UpdateFramesCommand()
            : base(DeviceCommandResponseCode.UpdateFrames)
        {
        }

        public uint Address
        {
            get => EndianBitConverter.Little.ToUInt32(Data, 0, 3);
            // The address is stored little-endian in 3 bytes, so 0x012345 becomes 45 23 01.
            set => EndianBitConverter.Little.CopyBytes(value, 3, Data, 0);
        }

        protected override void SavePayload(CommandWriter writer)
        {
            writer.Write(Data);
        }

        internal override void LoadPayload(CommandReader reader)
        {
            Data = reader.ReadBytes();
        }
    }
}
