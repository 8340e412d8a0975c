namespace ObroRio.EasyAccess.Communication.ProgrammingDevice.ProcessResponse
{
    using System;
    using System.Xml.Linq;

    using ObroRio.EasyAccess.Communication.ProgrammingDevice.Packets;

    /// <summary>
    /// Response processor for simple device responses.  This processor simply checks to make sure the
    /// response matches the device call passed in.
    /// </summary>
    public class CommonResponseProcessor : IProcessResponse
    {
        /// <summary>
        /// Processes the device response for a simple 'device' command.  This method simply uses the common
        /// packet, of Response to process the request.
        /// </summary>
        /// <param name="requestCall">The original request to verify the response packet against.</param>
        /// <param name="responseData">The <see cref="XElement"/> instance containing the response data to the request.</param>
        /// <returns>A <see cref="PacketBaseRx"/> instance containing the response packet data to the orginal request call.</returns>
        public PacketBaseRx Process(PacketBaseTx requestCall, XElement responseData)
        {
            var commonResponse = new Response(responseData);
            // Parsing must come before the check, because Id is read from the parsed data.
            commonResponse.Parse();

            // A response to a different request is rejected, which stops a mismatched reply from
            // passing as success.
            if (commonResponse.Id != requestCall.ResponseSubElement)
            {
                throw new InvalidOperationException("invalid response sub-element.");
            }

            return commonResponse;
        }
    }
}
