using ObroRio.EasyAccess.Data.Model.Devices;

namespace ObroRio.EasyAccess.Presentation.Media.Messages
{
    /// <summary>
    /// Represents a message to open live jobs transfer view.
    /// </summary>
    public class MediaLiveJobsTransferOpenMessage
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MediaLiveJobsTransferOpenMessage"/> class.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="mediumId">The medium id.</param>
        public MediaLiveJobsTransferOpenMessage(IDeviceInfo device, int mediumId)
        {
            // Carries the device and the medium id needed to open the live jobs transfer for that
            // medium.
            Device = device;
            MediumId = mediumId;
        }

        /// <summary>
        /// Device.
        /// </summary>
        public IDeviceInfo Device { get; }

        /// <summary>
        /// Gets the medium Id.
        /// </summary>
        public int MediumId { get; }
    }
}
