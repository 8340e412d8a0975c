namespace ObroRio.EasyAccess.Communication.ProgrammingDevice.ProcessResponse
{
    using System;
    using System.Xml.Linq;

    using Devices;

    using Packets;

    /// <summary>
    /// Processes the device date and time response and updates the date/time on th device if the out of sync with the PC.
    /// </summary>
    public class GetDeviceDateTimeProcessor : IProcessResponse
    {
        private readonly ISeaDevice seaDevice;

        /// <summary>
        /// Initializes a new instance of the <see cref="GetDeviceDateTimeProcessor"/> class.
        /// </summary>
        /// <param name="seaDevice">
        /// Device associated with connection.
        /// </param>
        public GetDeviceDateTimeProcessor(ISeaDevice seaDevice)
        {
            if (seaDevice == null)
            {
                throw new ArgumentNullException("seaDevice");
            }

            this.seaDevice = seaDevice;
        }

        /// <summary>
        /// Contains the implmentation for the device date and time response packet processing.
        /// </summary>
        /// <param name="requestCall">
        /// The original request to process the response data against.
        /// </param>
        /// <param name="responseData">
        /// The <see cref="XElement"/> containing the response data from the request call.
        /// </param>
        /// <returns>
        /// A <see cref="PacketBaseRx"/> implementation which matches the request call given.
        /// </returns>
        public PacketBaseRx Process(PacketBaseTx requestCall, XElement responseData)
        {
            var response = new GetDeviceDateTimeResponse(responseData);
            response.Parse();

            var nowPc = DateTime.Now;
            // The device clock is corrected only when it differs from the PC by more than one
            // minute in either direction.
            if (Math.Abs((response.Time - nowPc).TotalMinutes) > 1)
            {
                // Devices whose serial is unknown or does not start with 66 are corrected. Devices
                // with that prefix are never reset.
                if (seaDevice.Device?.SerialNumber == null || 
                    !seaDevice.Device.SerialNumber.StartsWith("66"))
                {
                    // The set command is sent without awaiting it, so its failure does not affect
                    // this response.
                    this.seaDevice.SendAsync(new SetDeviceDateTime(nowPc));
                }
            }

            return response;
        }
    }
}
