/*
 * Turns five fatal error records into text, one record per property. Each 12-byte record holds a
 * 16-bit error code, six BCD date bytes and two 16-bit values. GetFatal decodes the date through
 * ComponentDateTimeBcd and then formats the record.
 */
using System;
using GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Data;
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Responses
{
    public class ReadFatalHistoryResponse : DeviceResponse
    {
        public ReadFatalHistoryResponse()
        {
        }

        public String Fatal1 { get; private set; }
        public String Fatal2 { get; private set; }
        public String Fatal3 { get; private set; }
        public String Fatal4 { get; private set; }
        public String Fatal5 { get; private set; }

        internal override void LoadPayload(CommandReader reader)
        {
            Fatal1 = GetFatal(reader);
            Fatal2 = GetFatal(reader);
            Fatal3 = GetFatal(reader);
            Fatal4 = GetFatal(reader);
            Fatal5 = GetFatal(reader);
        }

        private string GetFatal(CommandReader reader)
        {
            var error = reader.ReadInt(16);
            var yearH = reader.ReadByte();
            var yearL = reader.ReadByte();
            var month = reader.ReadByte();
            var day = reader.ReadByte();
            var hour = reader.ReadByte();
            var minute = reader.ReadByte();
            var line = reader.ReadInt(16);
            var file = reader.ReadInt(16);
            DateTime dateTime = new ComponentDateTimeBcd(minute, hour, day, month, yearL, yearH).DateTime;
            return string.Format("Fatal {0:00000} on {3:00}.{2:00}.{1:0000} {4:00}:{5:00} in 0x{6:x4} @ {7}", error, dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute, line, file);
        }
    }
}
