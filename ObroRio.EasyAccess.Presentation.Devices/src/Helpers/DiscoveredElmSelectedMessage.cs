/*
 * Carries the discovery response of the ELM the user picked, so it can be passed along as a
 * message.
 */
using ObroRio.DdcpService.Common;

namespace ObroRio.EasyAccess.Presentation.Devices.Helpers
{
    internal class DiscoveredElmSelectedMessage
    {
        public DiscoveredElmSelectedMessage(GetInformationResponse selectedDevice)
        {
            SelectedDevice = selectedDevice;
        }

        /// <summary>
        /// Read-only, set once from the constructor argument.
        /// </summary>
        public GetInformationResponse SelectedDevice { get; }
    }
}
