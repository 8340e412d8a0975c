using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Data;
using GalleTec.Protocols.Utility;
using System;

namespace GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Commands
{
    /// <summary>
    /// Command 0x21 with seven bytes: seconds, minutes, hours, day, month, two-digit year, weekday.
    /// </summary>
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
            // Parsed with the current culture; unparsable text throws here when the payload is
            // saved.
            var time = Convert.ToDateTime(Time);
            var date = Convert.ToDateTime(Date);

            writer.Write((byte)time.Second, 8);
            writer.Write((byte)time.Minute, 8);
            writer.Write((byte)time.Hour, 8);

            writer.Write((byte)date.Day, 8);
            writer.Write((byte)date.Month, 8);
            // Only the two-digit year is sent, so 2024 goes out as 24.
            writer.Write((byte)(date.Year % 100), 8);

            writer.Write((byte)GetDateTimeSepFormat.GetCurrentDayOfTheWeek(date), 8);
        }
    }
}
