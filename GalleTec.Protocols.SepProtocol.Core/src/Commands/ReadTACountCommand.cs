namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands
{
    /// <summary>
    /// Read the count of TA data of the device.
    /// CALL sends this command to the device and expects the count of TA data back.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Command code: 0x38
    /// Command data: -
    /// Response code: 0x38
    /// Response data: result, number of TAs that can be stored, number of stored TAs
    /// </para>
    /// </remarks>
    public sealed class ReadTACountCommand : DeviceCommand
    {
        /// <summary>
        /// No payload is sent. The response carries the TA capacity and the number of stored TAs.
        /// </summary>
        public ReadTACountCommand()
        {
            Command = (byte)SepCommandCode.ReadTaCount;
        }
    }
}
