/*
 * Fixed integer codes for the ways a cylinder can be mounted, including None.
 */
namespace ObroRio.EasyAccess.Data.Model.Components
{
    public class CylinderMountingType : LocalizationKeyCodeTable
    {
        public const int Public = 1;
        public const int Private = 2;
        public const int Pegasys = 3;
        public const int None = 4;
    }
}
