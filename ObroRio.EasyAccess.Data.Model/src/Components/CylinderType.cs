/*
 * Fixed integer codes for cylinder types, with distinct None and Empty codes as well as size
 * variants.
 */
namespace ObroRio.EasyAccess.Data.Model.Components
{
    public class CylinderType : LocalizationKeyCodeTable
    {
        public const int Pur = 1;
        public const int Plus = 2;
        public const int PlusLight = 3;
        public const int None = 4;
        public const int Empty = 5;
        public const int Small = 6;
        public const int Big = 7;
    }
}
