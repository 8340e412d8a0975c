/*
 * Holds an update target in byte 0 and an update status in byte 1 of a two-byte payload.
 */
using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Data;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Responses {
    public class UpdateSoftwareResponse : DeviceResponse {
        public UpdateSoftwareResponse() : base(DeviceCommandResponseCode.UpdateSoftware, new byte[2]) {
        }

        /// <summary>
        /// Fills both bytes through the property setters.
        /// </summary>
        public UpdateSoftwareResponse(UpdateTarget target, UpdateStatus status) : base(DeviceCommandResponseCode.UpdateSoftware, new byte[2]) {
            UpdateTarget = target;
            Status = status;
        }

        public UpdateTarget UpdateTarget {
            get { return (UpdateTarget) Data[0]; }
            set { Data[0] = (byte) value; }
        }

        public UpdateStatus Status {
            get { return (UpdateStatus) Data[1]; }
            set { Data[1] = (byte) value; }
        }
    }
}
