using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;
using GalleTec.Utility.Core.Converter;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands
{
    /// <summary>
    /// Writes the software configuration of the device. The homebutton device parameter must be set true to be able to use this command.
    /// CALL sends this command to the device to change its software configuration.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Command code: 0x08
    /// Command data: driving direction
    /// Response code: 0x08
    /// Response data: driving direction
    /// </para>
    /// <para>
    /// CALL only uses components that are addressable by the service command.
    /// </para>
    /// </remarks>
    public sealed class WriteSoftwareConfigurationCommand : DeviceCommand
    {
        private const int _configurationIndex = 0;

        public SoftwareConfigurationType Configuration
        {
            // Only bits 0 and 1 carry the configuration.
            get {return (SoftwareConfigurationType)(BitCopy.GetBits(Data[_configurationIndex], 0, 2));}
            // The setter masks the value to 2 bits, so a value of 5 is stored as 1.
            set {Data[_configurationIndex] = (byte)((int)value & 0x03);}
        }

        public WriteSoftwareConfigurationCommand() : base(new byte[1])
        {
            Command = (byte)SepCommandCode.WriteSoftwareConfiguration;
        }
    }
}
