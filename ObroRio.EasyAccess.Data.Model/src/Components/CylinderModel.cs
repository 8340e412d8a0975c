/*
 * Fixed integer codes for cylinder models, readers, lockers and programming machines, with
 * separate None, Empty and Unknown codes, on a localized key-code table.
 */
namespace ObroRio.EasyAccess.Data.Model.Components
{
    public class CylinderModel : LocalizationKeyCodeTable
    {
        public const int Cylinder = 1;
        public const int Reader = 2;
        public const int DigiLocker = 3;
        public const int ProgrammingMachine = 4;
        public const int Unknown = 5;
        public const int DigiCylinder = 6;
        public const int None = 7;
        public const int Empty = 8;
        public const int DigiGrip = 9;
        public const int SeLockDigiLocker = 10;
    }
}
