using NLog;
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;
using GalleTec.Utility.Logging;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands
{
    /// <summary>
    /// ZZ screen program 'Freepass' - time zone (with 24PBP's)
    /// The command writes data for the timezone control of the freepass (with means of the 24-PBP /PLUS).
    /// </summary> 
    /// <remarks>
    ///  <para>
    /// Command code: 0x1B
    /// Command data: select, time zone
    /// Response code: 0x1B
    /// Response data: select, time zone
    /// </para>
    /// </remarks>
    public sealed class WriteFreePassZZVisionZoneCommand : DeviceCommand
    {
        /// <summary>
        /// The logger takes the name of the Vision date command, so log entries show that type.
        /// </summary>
        private new static readonly Logger Logger = LogHelper.GetLogger<WriteFreePassZZVisionDateCommand>();

        private const int _select = 0;

        public TimeZoneData TimeZoneData
        {
            // The 11-byte payload begins with select at offset 0, and the time-zone layout follows
            // it.
            get { return TimeZoneData.GetTimeZoneDataForVision(Data, _select); }
            set { value.CopyToVision(Data, _select); }
        }

        public WriteFreePassZZVisionZoneCommand()
            : base(new byte[11])
        {
            Command = (byte)SepCommandCode.WriteFreePassZZVision;
        }
    }
}
