using System;
using System.Linq;
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands
{
    /// <summary>
    ///  ZZ screen program 'Freepass' - Time zone (with 32PBPs)
    /// 
    /// The command writes different time zone data for the timezone control of the freepass (with means of the 32-PBP AND the 24-PBP). 
    /// </summary>
    /// <remarks>
    /// <para>
    /// Command code: 0x90
    /// Command data: function code, data
    /// Response code: 0x90
    /// Response data: function code, data, result (of ZZ- screen program)
    /// </para>
    /// </remarks>
    public class WriteFreePassZZFocusProZoneCommand : DeviceCommand
    {
        private const int SubFuncOffset = 0;
        private const int SelectOffset = 1;
        private const int TimeZoneOffset = 2;

        /// <summary>
        /// The 7-byte payload is sub-function, select, and 5 bytes of time-zone data from offset 2.
        /// </summary>
        public WriteFreePassZZFocusProZoneCommand()
            : base(DeviceCommandResponseCode.WriteFreepassZZ, new byte[7])
        {
            Data[SubFuncOffset] = 0x00; // timezone
        }

        public byte Select
        {
            get { return Data[SelectOffset]; }
            set
            {
                // [ONLY] 0x00-0x03 with 24-PBP;
                // [ONLY] 0x00-0x17 with 32-PBP;
                if (value >= 0x18) throw new ArgumentOutOfRangeException("value");

                Data[SelectOffset] = value;
            }
        }

        public TimeZoneData TimeZoneData
        {
            // The getter decodes a copy of the bytes from offset 2 onward, so changes to the
            // returned object do not reach Data.
            get { return TimeZoneData.GetTimeZoneData(Data.Skip(TimeZoneOffset).ToArray()); }
            set { value.CopyToFocusPro(Data, TimeZoneOffset); }
        }
    }
}
