/*
 * Service names of the wizard's screens. Controllers return these as their ServiceName or in
 * ViewServiceNames, so each constant is the name a screen and its controller are matched by.
 */
namespace ObroRio.EasyAccess.Presentation.AccessProfileWizard
{
    public static class AccessProfileWizardViewNames
    {
        public const string InitialWizardScreenView = "InitialWizardScreen";
        public const string ChooseAccessProfileView = "ChooseAccessProfile";
        public const string AssignMediaView = "AssignMedia";
        /// <summary>
        /// CreateAccessProfileController lists this name together with three assignment views, so
        /// all four share that one controller.
        /// </summary>
        public const string CreateAccessProfileView = "CreateAccessProfile";
        public const string AssignDoorGroupView = "AssignDoorGroup";
        public const string CreateDoorGroupView = "CreateDoorGroup";
        public const string EditSinglePermissionsView = "EditSinglePermissions";
        public const string AssignMediaTimeProfileView = "AssignMediaTimeProfile";
        public const string CreateMediaTimeProfileView = "CreateMediaTimeProfile";
     }
}
