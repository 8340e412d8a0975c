namespace ObroRio.EasyAccess.Presentation.Media
{
    /// <summary>
    /// Names of the media dialogs that the media grid opens; each is the component name under
    /// which MediaModule registers the dialog's controller.
    /// </summary>
    public static class ModalDialogViewType
    {
        public const string DesignationReorder = "DesignationReorder";
        public const string MediaDepotList = "MediaDepotList";
        public const string MediaMassEdit = "MediaMassEdit";
        public const string DuplicateMediaDetail = "DuplicateMediaDetail";
        public const string MediumManagementStatusAssignmentDetail = "MediumManagementStatusAssignmentDetail";
        public const string LostMediumWizardDetail = "LostMediumWizardDetail";
        public const string MediumAssignAccessProfilesDetail = "MediumAssignAccessProfilesDetail";
        public const string MediaLiveJobsTransfer = "MediaLiveJobsTransfer";
        public const string MediaFullJobsPrepare = "MediaFullJobsPrepare";
        public const string PrintKeyReport = "PrintKeyReport";
    }
}
