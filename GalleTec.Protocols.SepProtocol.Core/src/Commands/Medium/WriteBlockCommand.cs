/*
 * Builds the medium request that writes a block. Payload byte 0 holds the sub-code, bytes 1 and 2
 * the little-endian address, byte 3 the data length, and bytes 4 onward the data itself. Setting
 * MediumData replaces the whole payload array: it keeps the first three bytes and then recomputes
 * the length byte. Length has no public setter, so it changes only through MediumData.
 */
using GalleTec.Protocols.SepProtocol.Core.Framing;
using GalleTec.Protocols.SepProtocol.Core.Telegrams;
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;
using GalleTec.Utility.Core.Converter;
using System;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands.Medium
{
    public class WriteBlockCommand : MediumCommandBase
    {
        #region Private Fields

        private const int _addressIndex = 1;

        private const int _lengthIndex = 3;

        private const int _mediumDataIndex = 4;

        #endregion Private Fields

        #region Public Methods

        public WriteBlockCommand()
            : base(MediumSubCommandResponseCode.WriteBlock, new byte[4])
        {
        }

        /// <summary>
        /// Copies only the medium data, meaning everything from index 4 onward, into destination
        /// starting at offset. Nothing is copied while no data has been set.
        /// </summary>
        public void CopyTo(byte[] destination, int offset)
        {
            Array.Copy(Data, _mediumDataIndex, destination, offset, Data.Length - _mediumDataIndex);
        }

        #endregion Public Methods

        #region Public Properties

        public ushort Address
        {
            get { return EndianBitConverter.Little.ToUInt16(Data, _addressIndex); }
            set { EndianBitConverter.Little.CopyBytes(value, Data, _addressIndex); }
        }

        public byte Length
        {
            get { return Data[_lengthIndex]; }
            private set { Data[_lengthIndex] = value; }
        }

        public byte[] MediumData
        {
            get
            {
                // With the initial four-byte payload, this returns an empty array.
                byte[] result = new byte[Data.Length - 4];
                Array.Copy(Data, _mediumDataIndex, result, 0, result.Length);
                return result;
            }

            set
            {
                byte[] newData = new byte[value.Length + 4];
                // Only the sub-code and the address are carried over; the length byte at index 3
                // is rewritten below.
                Array.Copy(Data, newData, 3);
                Array.Copy(value, 0, newData, _mediumDataIndex, value.Length);

                // The new array must be in place before Length is set, or the length would land in
                // the discarded array. The byte cast keeps only the low eight bits, so 300 data
                // bytes record a length of 44.
                this.Data = newData;
                this.Length = (byte)value.Length;
            }
        }

        #endregion Public Properties
    }
}
