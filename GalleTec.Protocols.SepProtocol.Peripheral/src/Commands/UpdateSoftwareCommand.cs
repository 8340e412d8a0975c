using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Data;
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands
{
    /// <summary>
    /// Starts or ends a firmware update of the given target; one byte each for the target and the
    /// status.
    /// </summary>
    public class UpdateSoftwareCommand : PeripheralCommandBase
    {
        public UpdateSoftwareCommand() : base(CommandCode.UpdateSoftware, 3)
        { }

        public UpdateTarget UpdateTarget { get; set; }

        public UpdateStatus Status { get; set; }

        internal override void LoadPayload(CommandReader reader)
        {
            UpdateTarget = (UpdateTarget)reader.ReadByte();
            Status = (UpdateStatus)reader.ReadByte();
        }

        protected override void SavePayload(CommandWriter writer)
        {
            writer.Write((int)UpdateTarget, 8);
            writer.Write((int)Status, 8);
        }
    }
}
