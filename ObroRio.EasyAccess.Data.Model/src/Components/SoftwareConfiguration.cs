/*
 * Fixed integer codes for software configurations, with separate None and Empty codes.
 */
namespace ObroRio.EasyAccess.Data.Model.Components
{
    public class SoftwareConfiguration : LocalizationKeyCodeTable
    {
        public const int Normal = 1;
        public const int Online = 2;
        public const int Remote = 3;
        public const int Offline = 4;
        public const int None = 5;
        public const int Empty = 6;
    }
}
