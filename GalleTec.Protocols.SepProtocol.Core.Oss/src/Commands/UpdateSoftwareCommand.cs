/*
 * Carries code 0xEA with a two-byte payload: byte 0 is the update target and byte 1 the update
 * status, both enum values cast to and from single bytes; SavePayload writes both bytes.
 */
using GalleTec.Protocols.Utility;
using GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams;
using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Data;

namespace GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Commands
{
    public class UpdateSoftwareCommand : DeviceCommand
    {
        public UpdateSoftwareCommand()
            : base(DeviceCommandResponseCode.UpdateSoftware, new byte[2])
        {

        }

        public Common.Telegrams.Data.UpdateTarget UpdateTarget
        {
            get => (Common.Telegrams.Data.UpdateTarget)Data[0];
            // The enum is narrowed to one byte, so only its low 8 bits are stored.
            set => Data[0] = (byte)value;
        }

        public UpdateStatus Status
        {
            get => (UpdateStatus)Data[1];
            set => Data[1] = (byte)value;
        }

        protected override void SavePayload(CommandWriter writer)
        {
            writer.Write(Data);
        }
    }
}
