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

        /// <summary>
        /// The name the firmware rules give the status a component without the battery off switch
        /// keeps; not a constant, so the code table keeps one row and one name for id 3.
        /// </summary>
        public static readonly int Disabled = Unknown;
    }
}
