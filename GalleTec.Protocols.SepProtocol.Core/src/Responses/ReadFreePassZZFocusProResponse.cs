/*
 * Decodes a seven-byte free-pass reply: sub-command at byte 0 and select at byte 1. Bytes 2-6 are
 * read either as five bytes of time zone data or, through Date, as a two-byte date at bytes 2-3.
 * Both views copy out their slice and decode it on each read.
 */
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;
using System;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Responses
{
    public sealed class ReadFreePassZZFocusProResponse : DeviceResponse
    {
        private const int _subCommand = 0;
        private const int _selectIndex = 1;
        private const int _timeZoneIndex = 2;
        private const int _timeZoneSize = 5;
        private const int _dateIndex = 2;
        private const int _dateLength = 2;

        public ushort SubCommand => (ushort)this.Data[_subCommand];

        public ushort Select => (ushort)this.Data[_selectIndex];

        public TimeZoneData TimeZoneData
        {
            get
            {
                byte[] destinationArray = new byte[_timeZoneSize];
                Array.Copy((Array)this.Data, _timeZoneIndex, (Array)destinationArray, 0, _timeZoneSize);
                return TimeZoneData.GetTimeZoneData(destinationArray);
            }
        }

        public MediumDate Date
        {
            get
            {
                byte[] destinationArray = new byte[_dateLength];
                Array.Copy((Array)this.Data, _dateIndex, (Array)destinationArray, 0, _dateLength);
                return MediumDate.GetDateFromByteArray(destinationArray);
            }
        }

        /// <summary>
        /// The code ReadFreepassZZ does not match this class name, so DeviceResponseFactory finds
        /// this class only when it is requested by its own type.
        /// </summary>
        public ReadFreePassZZFocusProResponse()
          : base(DeviceCommandResponseCode.ReadFreepassZZ, new byte[7])
        {
        }
    }
}
