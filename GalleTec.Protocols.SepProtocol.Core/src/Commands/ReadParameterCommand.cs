using System;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands
{
    /// <summary>
    /// ReadParameter
    /// Read a parameter of the device. After this command has been executed, the older parameter values in a component may be overwritten by these parameter values.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Command code: 0x48
    /// Command data: parameter
    /// Response code: 0x48
    /// Response data: result and data
    /// </para>
    /// <para>
    /// The parameters are described in "Device-specific parameters".
    /// Not all parameters are available on all components.
    /// </para>
    /// </remarks>
    public sealed class ReadParameterCommand : DeviceCommand
    {
        private const int _parameterIndex = 0;

        public UInt16 Parameter
        {
            // The parameter number is two bytes, low byte first, at offset 0 of the 2-byte
            // payload.
            get { return global::GalleTec.Utility.Core.Converter.EndianBitConverter.Little.ToUInt16(Data, _parameterIndex); }
            set { global::GalleTec.Utility.Core.Converter.EndianBitConverter.Little.CopyBytes(value, Data, _parameterIndex); }
        }

        /// <summary>
        /// The payload holds only the 16-bit parameter number; the parameter value comes back in
        /// the response.
        /// </summary>
        public ReadParameterCommand() : base(new byte[2])
        {
            Command = (byte)SepCommandCode.ReadParameter;
        }
    }
}
