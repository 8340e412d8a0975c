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

        public ushort SubCommand => (ushort)this.Data[0];

        public ushort Select => (ushort)this.Data[1];

        public TimeZoneData TimeZoneData
        {
            get
            {
                byte[] destinationArray = new byte[5];
                Array.Copy((Array)this.Data, 2, (Array)destinationArray, 0, 5);
                return TimeZoneData.GetTimeZoneData(destinationArray);
            }
        }

        public MediumDate Date
        {
            get
            {
                byte[] destinationArray = new byte[2];
                Array.Copy((Array)this.Data, 2, (Array)destinationArray, 0, 2);
                return MediumDate.GetDateFromByteArray(destinationArray);
            }
        }

        public ReadFreePassZZFocusProResponse()
          : base(DeviceCommandResponseCode.ReadFreepassZZ, new byte[7])
        {
        }
    }
}
