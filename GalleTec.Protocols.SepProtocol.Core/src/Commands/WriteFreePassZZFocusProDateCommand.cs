using System.Linq;
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands
{
    /// <summary>
    /// ZZ screen program 'Freepass' - date (with 32PBPs)
    /// 
    /// The command writes a date for the freepass control
    /// </summary>
    /// <remarks>
    /// <para>
    /// Command code: 0x90
    /// Command data: function code, data
    /// Response code: 0x90
    /// Response data: function code, data, result (of ZZ- screen program)
    /// </para>
    /// </remarks>
    public sealed class WriteFreePassZZFocusProDateCommand : DeviceCommand
    {
        private const int SubFuncOffset = 0;
        private const int SelectOffset = 1;

        private const int DateOffset = 2;

        public WriteFreePassZZFocusProDateCommand()
            : base(DeviceCommandResponseCode.WriteFreepassZZ, new byte[4])
        {
            // Sub-function 0x01 selects date or special day. The date starts at offset 2 and
            // occupies 2 bytes.
            Data[SubFuncOffset] = 0x01; // date/special day
        }

        public TimeZoneFocusProSelector Select
        {
            get { return (TimeZoneFocusProSelector) Data[SelectOffset]; }
            set { Data[SelectOffset] = (byte) value; }
        }

        public MediumDate Date
        {
            // The getter decodes a copy of bytes 2 onward, so changing the returned value does not
            // change Data.
            get { return MediumDate.GetDateFromByteArray(Data.Skip(DateOffset).ToArray()); }
            set { value.CopyToByteArray(Data, DateOffset); }
        }
    }
}
