/*
 * Defines media action ids by adding offsets to ActionsBases.MediaActionsBase. Regular media
 * actions use offsets 1 to 17 (2001 to 2017), and foreign media actions use 51 to 54 (2051 to
 * 2054).
 */
namespace ObroRio.EasyAccess.Common.Services.Security.Data
{
    /// <summary>
    /// Define all Media actions.
    /// </summary>
    public static class MediaActions
    {
        /// <summary>
        /// CRUD offsets 1 to 4 follow the same create, read, update, delete order that the people
        /// and access profile classes use.
        /// </summary>
        public const int MediaManagementCreate = ActionsBases.MediaActionsBase + 1;

        public const int MediaManagementRead = ActionsBases.MediaActionsBase + 2;

        public const int MediaManagementUpdate = ActionsBases.MediaActionsBase + 3;

        public const int MediaManagementDelete = ActionsBases.MediaActionsBase + 4;

        public const int MediaDepotList = ActionsBases.MediaActionsBase + 5;

        public const int DesignationReorder = ActionsBases.MediaActionsBase + 6;

        public const int MassModifyMedia = ActionsBases.MediaActionsBase + 7;

        public const int AssignMediumToManagementStatus = ActionsBases.MediaActionsBase + 8;

        public const int LostMediumWizard = ActionsBases.MediaActionsBase + 9;

        public const int AssignAccessProfileToMedium = ActionsBases.MediaActionsBase + 10;

        public const int ImportFromCsv = ActionsBases.MediaActionsBase + 11;

        public const int ExportGridToXls = ActionsBases.MediaActionsBase + 12;

        public const int ExportGridToXlsCsv = ActionsBases.MediaActionsBase + 13;

        public const int GridPrintPreview = ActionsBases.MediaActionsBase + 14;

        public const int MediumLiveMutation = ActionsBases.MediaActionsBase + 15;

        public const int MediumFullMutation = ActionsBases.MediaActionsBase + 16;

        /// <summary>
        /// MediumDuplication takes offset 17 (2017), which leaves offsets 18 to 50 free before the
        /// foreign media block.
        /// </summary>
        public const int MediumDuplication = ActionsBases.MediaActionsBase + 17;

        #region Foreign Media

        /// <summary>
        /// Foreign media ids start at offset 51, so ForeignMediaManagementCreate is 2000 + 51 =
        /// 2051. The four CRUD actions follow in create, read, update, delete order.
        /// </summary>
        public const int ForeignMediaManagementCreate = ActionsBases.MediaActionsBase + 51;

        public const int ForeignMediaManagementRead = ActionsBases.MediaActionsBase + 52;

        public const int ForeignMediaManagementUpdate = ActionsBases.MediaActionsBase + 53;

        public const int ForeignMediaManagementDelete = ActionsBases.MediaActionsBase + 54;

        #endregion Foreign Media
    }
}
