/*
 * Defines people and person group action ids as ActionsBases.PeopleActionsBase plus offsets 1 to
 * 16, giving 1001 to 1016.
 */
namespace ObroRio.EasyAccess.Common.Services.Security.Data
{
    /// <summary>
    /// Define all People actions.
    /// </summary>
    public static class PeopleActions
    {
        /// <summary>
        /// Person CRUD takes offsets 1 to 4 and person group CRUD takes 6 to 9, each in create,
        /// read, update, delete order. PersonStatus sits between the two groups at 1005.
        /// </summary>
        public const int PersonManagementCreate = ActionsBases.PeopleActionsBase + 1;

        public const int PersonManagementRead = ActionsBases.PeopleActionsBase + 2;

        public const int PersonManagementUpdate = ActionsBases.PeopleActionsBase + 3;

        public const int PersonManagementDelete = ActionsBases.PeopleActionsBase + 4;

        public const int PersonStatus = ActionsBases.PeopleActionsBase + 5;

        public const int PersonGroupManagementCreate = ActionsBases.PeopleActionsBase + 6;

        public const int PersonGroupManagementRead = ActionsBases.PeopleActionsBase + 7;

        public const int PersonGroupManagementUpdate = ActionsBases.PeopleActionsBase + 8;

        public const int PersonGroupManagementDelete = ActionsBases.PeopleActionsBase + 9;

        public const int AssignPersonToPersonGroup = ActionsBases.PeopleActionsBase + 10;

        public const int AssignMediumToPerson = ActionsBases.PeopleActionsBase + 11;

        public const int ExportGridToXls = ActionsBases.PeopleActionsBase + 12;

        public const int GridPrintPreview = ActionsBases.PeopleActionsBase + 13;

        public const int ShowReport = ActionsBases.PeopleActionsBase + 14;

        public const int EnterOrChangeGrid = ActionsBases.PeopleActionsBase + 15;

        /// <summary>
        /// ManageForOtherLockingPlans has the last offset, 16 (1016). An offset of 1000 or more
        /// would run into the media range, which starts at 2000.
        /// </summary>
        public const int ManageForOtherLockingPlans = ActionsBases.PeopleActionsBase + 16;
    }
}
