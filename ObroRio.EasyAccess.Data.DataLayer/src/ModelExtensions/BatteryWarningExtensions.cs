/*
 * Maps a BatteryWarning value to a nullable integer status code, leaving values it does not
 * recognise without a status.
 */
using ObroRio.EasyAccess.Data.Model.Transactions;

namespace ObroRio.EasyAccess.Data.DataLayer.ModelExtensions
{
    public static class BatteryWarningExtensions
    {
        public static int? ToBatteryStatus(this BatteryWarning batteryWarning)
        {
            switch (batteryWarning)
            {
                case BatteryWarning.EndOfLife:
                    return 3;
                case BatteryWarning.Warning:
                    return 1;
                case BatteryWarning.Ok:
                    return 2;
                default:
                    // Any other enum value maps to null, not zero.
                    return default(int?);
            }
        }
    }
}
