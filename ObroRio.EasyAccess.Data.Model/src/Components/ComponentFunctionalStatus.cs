/*
 * Fixed integer codes for a component's functional state, declared on a localized key-code table
 * type.
 */
namespace ObroRio.EasyAccess.Data.Model.Components
{
    public class ComponentFunctionalStatus : LocalizationKeyCodeTable
    {
        public const int Recorded = 1;
        public const int Programmed = 2;
        public const int InConstruction = 3;
    }
}
