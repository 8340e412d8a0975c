/*
 * Reads an 8-byte time reply: second, minute, hour, day, month, year, weekday and status, in that
 * order. All eight bytes go to ComponentDateTime, and its DateTime, weekday and status are copied
 * into this response.
 */
using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Data;
using GalleTec.Protocols.Utility;


namespace GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Responses
{
    public sealed class ReadTimeDateResponse : DeviceResponse
    {
        public ReadTimeDateResponse()
        {
        }

        /// <summary>
        /// Presets the ReadTimeDate code and an 8-byte zero buffer.
        /// </summary>
        public ReadTimeDateResponse(ComponentDateTime dateTime) : base(DeviceCommandResponseCode.ReadTimeDate, new byte[8])
        {
        }

        public bool Status { get; private set; }

        public System.DateTime DateTime { get; private set; }

        public int DayOfTheWeek { get; private set; }

        internal override void LoadPayload(CommandReader reader)
        {
            var second = reader.ReadByte();
            var minute = reader.ReadByte();
            var hour = reader.ReadByte();
            var day = reader.ReadByte();
            var month = reader.ReadByte();
            var year = reader.ReadByte();
            var dayOfTheWeek = reader.ReadByte();
            var dateTimeStatus = reader.ReadByte();

            // Decoding of the raw bytes happens inside ComponentDateTime; this class only copies
            // its results.
            ComponentDateTime dateTime = new ComponentDateTime(second, minute, hour, day, month, year, dayOfTheWeek, dateTimeStatus);

            Status = System.Convert.ToBoolean(dateTime.DateTimeStatus);
            DateTime = dateTime.DateTime;
            DayOfTheWeek = dateTime.DayOfTheWeek;
        }        
    }
}
