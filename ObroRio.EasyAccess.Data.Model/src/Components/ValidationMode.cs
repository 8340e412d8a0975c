/*
 * Fixed integer codes for the available validation modes.
 */
namespace ObroRio.EasyAccess.Data.Model.Components
{
    public class ValidationMode : LocalizationKeyCodeTable
    {
        public const int Regular = 1;
        public const int Offline = 2;
        public const int Ignore = 3;
    }
}
