/*
 * Defines time profile action ids as ActionsBases.TimeProfileActionsBase plus offsets 1 to 17,
 * grouped by profile kind rather than in strict numeric order.
 */
namespace ObroRio.EasyAccess.Common.Services.Security.Data
{
    /// <summary>
    /// Define all TimeProfile actions.
    /// </summary>
    public static class TimeProfileActions
    {
        /// <summary>
        /// Medium time profile actions use offsets 1 to 5 (6001 to 6005), plus offset 17 for
        /// assigning media.
        /// </summary>
        public const int MediaTimeProfileManagementCreate = ActionsBases.TimeProfileActionsBase + 1;

        public const int MediaTimeProfileManagementRead = ActionsBases.TimeProfileActionsBase + 2;

        public const int MediaTimeProfileManagementUpdate = ActionsBases.TimeProfileActionsBase + 3;

        public const int MediaTimeProfileManagementDelete = ActionsBases.TimeProfileActionsBase + 4;

        public const int MediumTimeProfileAssignAccessProfile = ActionsBases.TimeProfileActionsBase + 5;

        public const int GridPrintPreview = ActionsBases.TimeProfileActionsBase + 6;

        /// <summary>
        /// Component time profile actions take offsets 7 to 11, right after the shared
        /// GridPrintPreview at 6006.
        /// </summary>
        public const int ComponentTimeProfileManagementCreate = ActionsBases.TimeProfileActionsBase + 7;

        public const int ComponentTimeProfileManagementRead = ActionsBases.TimeProfileActionsBase + 8;

        public const int ComponentTimeProfileManagementUpdate = ActionsBases.TimeProfileActionsBase + 9;

        public const int ComponentTimeProfileManagementDelete = ActionsBases.TimeProfileActionsBase + 10;

        public const int ComponentTimeProfileAssignElectronicComponents = ActionsBases.TimeProfileActionsBase + 11;

        /// <summary>
        /// Calendar actions take offsets 12 to 16 (6012 to 6016).
        /// </summary>
        public const int CalendarTimeProfileManagementCreate = ActionsBases.TimeProfileActionsBase + 12;

        public const int CalendarTimeProfileManagementRead = ActionsBases.TimeProfileActionsBase + 13;

        public const int CalendarTimeProfileManagementUpdate = ActionsBases.TimeProfileActionsBase + 14;

        public const int CalendarTimeProfileManagementDelete = ActionsBases.TimeProfileActionsBase + 15;

        public const int CalendarTimeProfileAssignElectronicComponentComponent = ActionsBases.TimeProfileActionsBase + 16;

        /// <summary>
        /// MediumTimeProfileAssignMedium belongs with the medium actions but takes offset 17, the
        /// next free number after the calendar block, which gives 6017.
        /// </summary>
        public const int MediumTimeProfileAssignMedium = ActionsBases.TimeProfileActionsBase + 17;
    }
}
