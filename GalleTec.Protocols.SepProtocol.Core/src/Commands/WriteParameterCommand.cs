/*
 * Builds the 3-byte payload of the write parameter command, with each property reading and writing
 * Data in place.
 */
using System;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands
{
    public sealed class WriteParameterCommand : DeviceCommand
    {
        private const int _parameterIndex = 0;
        /// <summary>
        /// The value byte follows the 2-byte little-endian parameter number.
        /// </summary>
        private const int _valueIndex = 2;

        public UInt16 Parameter
        {
            get { return global::GalleTec.Utility.Core.Converter.EndianBitConverter.Little.ToUInt16(Data, _parameterIndex); }
            set { global::GalleTec.Utility.Core.Converter.EndianBitConverter.Little.CopyBytes(value, Data, _parameterIndex); }
        }

        public byte Value
        {
            get { return Data[_valueIndex]; }
            set { Data[_valueIndex] = value; }
        }

        /// <summary>
        /// The length 3 covers both fields, and a shorter array would make Value index past its
        /// end.
        /// </summary>
        public WriteParameterCommand() : base(new byte[3])
        {
            Command = (byte)SepCommandCode.WriteParameter;
        }
    }
}
