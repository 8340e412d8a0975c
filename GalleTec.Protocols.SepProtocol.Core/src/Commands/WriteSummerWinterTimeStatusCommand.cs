/*
 * Builds the write-summer/winter-time-status telegram from a status byte at index 0 and an
 * optional year byte at index 1. Data is resized to one or two bytes depending on whether a year
 * is set.
 */
using System;
using GalleTec.Utility.Core.Converter;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands
{
    public sealed class WriteSummerWinterTimeStatusCommand : DeviceCommand
    {
        private const int _statusIndex = 0;
        private const int _yearIndex = 1;


        public bool Status
        {
            get { return global::GalleTec.Utility.Core.Converter.EndianBitConverter.Little.ToBoolean(Data, _statusIndex); }
            set { global::GalleTec.Utility.Core.Converter.EndianBitConverter.Little.CopyBytes(value, Data, _statusIndex); }
        }

        public byte? Year
        {
            // A one-byte Data means no year, so the getter returns null.
            get { return Data.Length > 1 ? Data[_yearIndex] : (byte?) null; }
            set {
                if (value != null) {
                    if (Data.Length > 1) {
                        Data[_yearIndex] = (byte) value;
                    } else {
                        // Growing to two bytes copies the existing status byte into the new array,
                        // so setting Year keeps Status.
                        Data = new[] {Data[_statusIndex], (byte) value};
                    }
                } else {
                    if (Data.Length > 1) {
                        // Null shrinks Data back to the status byte alone; if there is already no
                        // year byte, nothing changes.
                        Data = new [] {Data[_statusIndex]};
                    }
                }
            }
        }

        /// <summary>
        /// Starts with only the status byte at zero, so Status reads false and Year reads null
        /// until they are assigned.
        /// </summary>
        public WriteSummerWinterTimeStatusCommand() : base(new byte[1])
        {
            Command = (byte)SepCommandCode.WriteSummerWtStatus;
        }

    }
}
