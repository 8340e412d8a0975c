using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Data;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Responses
{
    public sealed class ReadDateTimeResponse : DeviceResponse
    {
        private const int _secIndex = 0;
        private const int _minIndex = 1;
        private const int _hurIndex = 2;
        private const int _dayIndex = 3;
        private const int _monIndex = 4;
        private const int _yarIndex = 5;
        private const int _dowIndex = 6;
        private const int _satIndex = 7;

        public ComponentDateTime ComponentDateTime => new ComponentDateTime((int)this.Data[0], (int)this.Data[1], (int)this.Data[2], (int)this.Data[3], (int)this.Data[4], (int)this.Data[5], (int)this.Data[6], (int)this.Data[7]);

        public ReadDateTimeResponse()
          : base(DeviceCommandResponseCode.ReadDateTime, new byte[8])
        {
        }

        public ReadDateTimeResponse(ComponentDateTime dateTime)
          : base(DeviceCommandResponseCode.ReadDateTime, new byte[8])
        {
            this.Data[0] = (byte)dateTime.DateTime.Second;
            this.Data[1] = (byte)dateTime.DateTime.Minute;
            this.Data[2] = (byte)dateTime.DateTime.Hour;
            this.Data[3] = (byte)dateTime.DateTime.Day;
            this.Data[4] = (byte)dateTime.DateTime.Month;
            this.Data[5] = (byte)GetDateTimeSepFormat.Get2LetterYear(dateTime.DateTime.Year);
            this.Data[6] = (byte)dateTime.DayOfTheWeek;
            this.Data[7] = System.Convert.ToByte(dateTime.DateTimeStatus);
        }
    }
}
