/*
 * Immutable message pairing a device's info with a component id, both fixed by the constructor; a
 * null device is accepted without a check.
 */
using ObroRio.EasyAccess.Data.Model.Devices;

namespace ObroRio.EasyAccess.Presentation.Components.Messages
{

    public class ComponentLiveJobsTransferOpenMessage
    {

        public ComponentLiveJobsTransferOpenMessage(IDeviceInfo device, int componentId)
        {
            this.Device = device;
            this.ComponentId = componentId;
        }

        public IDeviceInfo Device { get; }

        public int ComponentId { get; }
    }
}
