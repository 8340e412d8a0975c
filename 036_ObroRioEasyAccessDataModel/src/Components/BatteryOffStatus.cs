using ObroRio.EasyAccess.Common.Localization.Model;

namespace ObroRio.EasyAccess.Data.Model.Components
{
    /// <summary>
    /// Status of the battery off switch. Not reliable due to UIU buyoffs.
    /// </summary>
    public class BatteryOffStatus : LocalizationKeyCodeTable
    {
        /// <summary>
        /// These values are status codes. Unknown exists because the switch reading may not be
        /// reliable.
        /// </summary>
        public const int Open = 1;
        public const int Closed = 2;
        public const int Unknown = 3;
        public const int Disabled = 4;
    }
}
