/*
 * Defines wizard action ids as ActionsBases.WizardBase plus offsets 1 to 3, giving 12001 to 12003.
 */
namespace ObroRio.EasyAccess.Common.Services.Security.Data
{
    /// <summary>
    /// Define all Wizards actions.
    /// </summary>
    public static class WizardActions
    {
        public const int AccessProfileWizard = ActionsBases.WizardBase + 1;

        public const int FreePassWizard = ActionsBases.WizardBase + 2;

        public const int MediumWizard = ActionsBases.WizardBase + 3;
    }
}
