/*
 * Reads a free-pass time-zone record: a select byte, time-zone data built from the payload, and a
 * date made of an enable flag and day, month and year bytes.
 */
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;
using GalleTec.Utility.Core.Converter;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Responses {
    public sealed class ReadFreePassZZVisionResponse : DeviceResponse {
        private const int _selectIndex = 0;
        private const int _enable = 1;
        private const int _day = 2;
        private const int _month = 3;
        private const int _year = 4;

        /// <summary>
        /// The single select byte is widened to ushort, so values stay within 0–255.
        /// </summary>
        public ushort Select {
            get { return Data[_selectIndex]; }
        }

        /// <summary>
        /// Decoding is handed to TimeZoneData with the whole payload and the select index as
        /// offset.
        /// </summary>
        public TimeZoneData TimeZoneData {
            get { return TimeZoneData.GetTimeZoneDataForVision(Data, _selectIndex); }
        }

        /// <summary>
        /// The stored year byte is passed through Get4LetterYear before it becomes part of the
        /// date; day and month are used as stored.
        /// </summary>
        public MediumDate Date {
            get {
                return new MediumDate(EndianBitConverter.Little.ToBoolean(Data, _enable),
                    Common.Telegrams.Data.GetDateTimeSepFormat.Get4LetterYear(Data[_year]), Data[_month], Data[_day]);
            }
        }

        public ReadFreePassZZVisionResponse() : base(DeviceCommandResponseCode.ReadFreepassZZ, new byte[_year + 1]) {
        }
    }
}
