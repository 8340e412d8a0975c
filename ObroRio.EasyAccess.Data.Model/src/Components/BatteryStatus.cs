/*
 * Fixed integer codes for battery states, declared on a localized key-code table type.
 */
namespace ObroRio.EasyAccess.Data.Model.Components
{
    public class BatteryStatus : LocalizationKeyCodeTable
    {
        public const int Low = 1;
        public const int Empty = 2;
        public const int Good = 3;
        public const int Reset = 4;
    }
}
