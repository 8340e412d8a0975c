using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Data;
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;
using GalleTec.Utility.Core.Converter;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands
{
    /// <summary>
    /// ZZ screen program 'Freepass' - date (with 32PBP's)
    /// The command writes a date for the freepass control
    /// </summary>
    /// <remarks>
    /// <para>
    /// Command code: 0x1B
    /// Command data: select(0-2), status(true = enabled, false = disabled), day, month, year(YY)
    /// Response code: 0x1B
    /// Response data: select(0-2), status(true = enabled, false = disabled), day, month, year(YY)
    /// </para>
    /// </remarks>
    public sealed class WriteFreePassZZVisionDateCommand : DeviceCommand
    {
        private const int _select = 0;
        private const int _enable = 1;
        private const int _day = 2;
        private const int _month = 3;
        private const int _year = 4;

        public TimeZoneVisionSelector Select
        {
            get { return (TimeZoneVisionSelector)Data[_select]; }
            set { Data[_select] = (byte)value; }
        }

        public MediumDate Date
        {
            // Bytes 1 to 4 hold the enable flag, day, month and a two-digit year.
            get { return new MediumDate(global::GalleTec.Utility.Core.Converter.EndianBitConverter.Little.ToBoolean(Data, _enable), GetDateTimeSepFormat.Get4LetterYear(Data[_year]), Data[_month], Data[_day]); }
            set
            {
                global::GalleTec.Utility.Core.Converter.EndianBitConverter.Little.CopyBytes(value.IsEnabled, Data, _enable);

                // A date of null is encoded as day, month and year all 0, and the enable flag is
                // still written.
                if (value.Date == null)
                {
                    Data[_day] = 0;
                    Data[_month] = 0;
                    Data[_year] = 0;
                }
                else
                {
                    Data[_day] = (byte)value.Date.Value.Day;
                    Data[_month] = (byte)value.Date.Value.Month;
                    // Only the two-digit year is stored. For example, 2025 is stored as 25.
                    Data[_year] = (byte)GetDateTimeSepFormat.Get2LetterYear(value.Date.Value.Year);
                }
            }
        }

        public WriteFreePassZZVisionDateCommand()
            : base(new byte[5])
        {
            Command = (byte)SepCommandCode.WriteFreePassZZVision;
        }
    }
}
