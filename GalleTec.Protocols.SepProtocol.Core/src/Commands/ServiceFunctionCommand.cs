namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands
{
    /// <summary>
    /// A function is executed during servicing of the device.
    /// CALL sends this command to the device to inform it about an event during the servicing of the device.
    /// The function code has an impact on the state of the device.
    /// If the functions is not known, the command will also will also be accepted and the sent function will be returned.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Command code: 0x89
    /// Command data: function code
    /// Response code: 0x89
    /// Response data: function code
    /// </para>
    /// </remarks>
    public sealed class ServiceFunctionCommand : DeviceCommand
    {
        public ServiceFunction Function
        {
            // An unknown function byte still casts to ServiceFunction without an error, and the
            // device echoes it back unchanged.
            get { return (ServiceFunction)Data[0]; }
            set { Data[0] = (byte)value; }
        }

        public ServiceFunctionCommand() : base(new byte[1])
        {
            Command = (byte)SepCommandCode.ServiceFunction;
        }

        public enum ServiceFunction
        {
            BatteryChange = 0x00,
            Dismount = 0x01,
        }
    }
}
