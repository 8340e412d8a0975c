/*
 * Keeps the update target and the status as the first two bytes of Data, with no parsing step; the
 * properties read and write those bytes directly.
 */
using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Data;
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Responses
{
    public class UpdateSoftwareResponse : DeviceResponse
    {
        public UpdateSoftwareResponse()
        {
        }

        /// <summary>
        /// Allocates the two bytes before the setters write into them.
        /// </summary>
        public UpdateSoftwareResponse(UpdateTarget target, UpdateStatus status) :
            base(DeviceCommandResponseCode.UpdateSoftware, new byte[2])
        {
            UpdateTarget = target;
            Status = status;
        }

        public UpdateTarget UpdateTarget
        {
            get { return (UpdateTarget) Data[0];}
            set { Data[0] = (byte) value;}
        }

        public UpdateStatus Status
        {
            get { return (UpdateStatus)Data[1];}
            set { Data[1] = (byte)value;}
        }
    }
}
