/*
 * String constants that key each Freepass wizard step: the module registers wizard components
 * under them, and the navigator builds steps and resolves controllers from them, so renaming one
 * changes both sides together.
 */
namespace ObroRio.EasyAccess.Presentation.FreepassWizard
{
    /// <summary>
    /// View names of all views in the Freepass wizard.
    /// </summary>
    public class FreepassWizardViewNames
    {
        public const string SelectComponentTimeProfileView = "SelectComponentTimeProfile";
        public const string AssignCalendarView = "AssignCalendar";
        public const string SelectFreepassModeView = "SelectFreepassMode";
        public const string AssignComponentView = "AssignComponent";
        public const string CreateComponentTimeProfileView = "CreateComponentTimeProfile";
        public const string CreateCalendarView = "CreateCalendar";
    }
}
