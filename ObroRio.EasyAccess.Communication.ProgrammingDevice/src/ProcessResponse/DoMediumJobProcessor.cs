namespace ObroRio.EasyAccess.Communication.ProgrammingDevice.ProcessResponse
{
    using System.Xml.Linq;

    using ObroRio.EasyAccess.Communication.ProgrammingDevice.Packets;

    /// <summary>
    /// The do medium job processor.
    /// </summary>
    public class DoMediumJobProcessor : IProcessResponse
    {
        /// <summary>
        /// The process.
        /// </summary>
        /// <param name="requestCall">
        /// The request call.
        /// </param>
        /// <param name="responseData">
        /// The response data.
        /// </param>
        /// <returns>
        /// The <see cref="PacketBaseRx"/>.
        /// </returns>
        public PacketBaseRx Process(PacketBaseTx requestCall, XElement responseData)
        {
            // Parses the response without checking it against the request.
            var response = new DoMediumJobResponse(responseData);
            response.Parse();

            return response;
        }
    }
}
