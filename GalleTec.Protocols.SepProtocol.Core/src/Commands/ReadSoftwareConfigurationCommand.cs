namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands
{
    /// <summary>
    /// Reads the software configuration of the device.
    /// CALL sends this data to the device to retrieve data about the software configuration.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Command code: 0x09
    /// Command data: -
    /// Response code: 0x09
    /// Response data: data
    /// </para>
    /// <para>
    /// CALL only uses components that are addressable by the service command.
    /// </para>
    /// </remarks>
    public class ReadSoftwareConfigurationCommand : DeviceCommand
    {
        /// <summary>
        /// No payload is sent. The device answers with its configuration data.
        /// </summary>
        public ReadSoftwareConfigurationCommand()
        {
            Command = (byte)SepCommandCode.ReadSoftwareConfiguration;
        }
    }
}
