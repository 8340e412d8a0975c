/*
 * Holds the access profile action ids. Each is ActionsBases.AccessProfilesActionsBase plus a fixed
 * offset, so the values run from 3001 to 3008; these ints are what ICurrentUserManager.CanExecute
 * checks.
 */
namespace ObroRio.EasyAccess.Common.Services.Security.Data
{
    /// <summary>
    /// Define all AccessProfiles actions.
    /// </summary>
    public static class AccessProfilesActions
    {
        public const int AccessProfilesManagementCreate = ActionsBases.AccessProfilesActionsBase + 1;

        public const int AccessProfilesManagementRead = ActionsBases.AccessProfilesActionsBase + 2;

        public const int AccessProfilesManagementUpdate = ActionsBases.AccessProfilesActionsBase + 3;

        public const int AccessProfilesManagementDelete = ActionsBases.AccessProfilesActionsBase + 4;

        public const int AssignMediaToAccessProfile = ActionsBases.AccessProfilesActionsBase + 5;

        /// <summary>
        /// GridPrintPreview here is 3006. It differs from the same-named constants in other action
        /// classes because each class adds its offset to a different base.
        /// </summary>
        public const int GridPrintPreview = ActionsBases.AccessProfilesActionsBase + 6;

        public const int AssignDoorGroupToAccessProfile = ActionsBases.AccessProfilesActionsBase + 7;

        public const int AssignAllowedComponents = ActionsBases.AccessProfilesActionsBase + 8;
    }
}
