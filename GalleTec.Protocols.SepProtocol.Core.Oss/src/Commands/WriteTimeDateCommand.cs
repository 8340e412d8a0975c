/*
 * Converts caller-supplied time and date strings into the seven one-byte fields of command 0x21:
 * seconds, minutes, hours, day, month, two-digit year and weekday. SavePayload parses both strings
 * with Convert.ToDateTime, and LoadPayload reads the six value bytes and turns them back into
 * strings.
 */
using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Data;
using GalleTec.Protocols.Utility;
using System;
using GalleTec.Utility.Core.Data;

namespace GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Commands
{
    public sealed class WriteTimeDateCommand : DeviceCommand
    {
        public WriteTimeDateCommand()
            : base()
        {
            Command = 0x21;
        }

        public string Time { get; set; }

        public string Date { get; set; }

        protected override void SavePayload(CommandWriter writer)
        {
            // Convert.ToDateTime throws FormatException on text it cannot parse and returns
            // DateTime.MinValue for null.
            var time = Convert.ToDateTime(Time);
            var date = Convert.ToDateTime(Date);

            writer.Write((byte)time.Second, 8);
            writer.Write((byte)time.Minute, 8);
            writer.Write((byte)time.Hour, 8);

            writer.Write((byte)date.Day, 8);
            writer.Write((byte)date.Month, 8);
            // Only the last two digits of the year are sent, so a year ending in 07 goes out as 7.
            writer.Write((byte)(date.Year % 100), 8);

            writer.Write((byte)GetDateTimeSepFormat.GetCurrentDayOfTheWeek(date), 8);
        }

        internal override void LoadPayload(CommandReader reader)
        {
            var second = reader.ReadInt(8);
            var minute = reader.ReadInt(8);
            var hour = reader.ReadInt(8);
            var day = reader.ReadInt(8);
            var month = reader.ReadInt(8);
            var year = reader.ReadInt(8).Get4LetterYear();

            // The weekday byte that follows is derived from the date, and the texts take the
            // current culture that SavePayload parses them with.
            Time = DateTimeFactory.Create(year, month, day, hour, minute, second).ToLongTimeString();
            Date = DateTimeFactory.Create(year, month, day).ToShortDateString();
        }
    }
}
