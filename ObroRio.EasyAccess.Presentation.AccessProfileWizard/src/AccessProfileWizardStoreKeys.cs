/*
 * String keys under which wizard pages write and remove values in the shared WizardContext.Store;
 * the door group and media time profile pages keep their created ids here.
 */
namespace ObroRio.EasyAccess.Presentation.AccessProfileWizard
{
    public static class AccessProfileWizardStoreKeys
    {
        public const string SelectedAccessProfileId = "SelectedAccessProfileId";
        public const string MediaAssigned = "MediaAssigned";
        public const string CreatedDoorGroupId = "CreatedDoorGroupId";
        public const string CreatedMediaTimeProfileId = "CreatedMediaTimeProfileId";
        public const string CreatedAccessProfileId = "CreatedAccessProfileId";
    }
}
