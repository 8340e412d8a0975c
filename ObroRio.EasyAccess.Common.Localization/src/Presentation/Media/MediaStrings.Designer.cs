namespace ObroRio.EasyAccess.Common.Localization.Presentation.Media {
    /// <summary>
    ///   Eine stark typisierte Ressourcenklasse zum Suchen von lokalisierten Zeichenfolgen usw.
    /// </summary>
    // Diese Klasse wurde von der StronglyTypedResourceBuilder automatisch generiert
    // -Klasse über ein Tool wie ResGen oder Visual Studio automatisch generiert.
    // Um einen Member hinzuzufügen oder zu entfernen, bearbeiten Sie die .ResX-Datei und führen Sie dann ResGen
    // mit der /str-Option erneut aus, oder Sie erstellen Ihr VS-Projekt neu.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class MediaStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal MediaStrings() {
        }
        
        /// <summary>
        ///   Gibt die zwischengespeicherte ResourceManager-Instanz zurück, die von dieser Klasse verwendet wird.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ObroRio.EasyAccess.Common.Localization.Presentation.Media.MediaStrings" +
                            "", typeof(MediaStrings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Überschreibt die CurrentUICulture-Eigenschaft des aktuellen Threads für alle
        ///   Ressourcenzuordnungen, die diese stark typisierte Ressourcenklasse verwenden.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string AccessProfileLinkColumnHeader {
            get {
                return ResourceManager.GetString("AccessProfileLinkColumnHeader", resourceCulture);
            }
        }
        
        public static string AccessProfileTabLabel {
            get {
                return ResourceManager.GetString("AccessProfileTabLabel", resourceCulture);
            }
        }
        
        public static string Activated {
            get {
                return ResourceManager.GetString("Activated", resourceCulture);
            }
        }
        
        public static string AddComponentAuthorizationTabHeader {
            get {
                return ResourceManager.GetString("AddComponentAuthorizationTabHeader", resourceCulture);
            }
        }
        
        public static string AddComponentAuthorizationText {
            get {
                return ResourceManager.GetString("AddComponentAuthorizationText", resourceCulture);
            }
        }
        
        public static string AddComponentAuthorizationTextHeader {
            get {
                return ResourceManager.GetString("AddComponentAuthorizationTextHeader", resourceCulture);
            }
        }
        
        public static string AddComponentListTabHeader {
            get {
                return ResourceManager.GetString("AddComponentListTabHeader", resourceCulture);
            }
        }
        
        public static string AddComponentListText {
            get {
                return ResourceManager.GetString("AddComponentListText", resourceCulture);
            }
        }
        
        public static string AddComponentListTextHeader {
            get {
                return ResourceManager.GetString("AddComponentListTextHeader", resourceCulture);
            }
        }
        
        public static string AddMediaTitle {
            get {
                return ResourceManager.GetString("AddMediaTitle", resourceCulture);
            }
        }
        
        public static string AllowedElectronicComponentsTab {
            get {
                return ResourceManager.GetString("AllowedElectronicComponentsTab", resourceCulture);
            }
        }
        
        public static string AllowedMechanicalComponentsTab {
            get {
                return ResourceManager.GetString("AllowedMechanicalComponentsTab", resourceCulture);
            }
        }
        
        public static string AssigmentsTabLabel {
            get {
                return ResourceManager.GetString("AssigmentsTabLabel", resourceCulture);
            }
        }
        
        public static string AssignAccessProfileToMediaTitle {
            get {
                return ResourceManager.GetString("AssignAccessProfileToMediaTitle", resourceCulture);
            }
        }
        
        public static string AssignedAccessProfiles {
            get {
                return ResourceManager.GetString("AssignedAccessProfiles", resourceCulture);
            }
        }
        
        public static string AssignMediaToDepot {
            get {
                return ResourceManager.GetString("AssignMediaToDepot", resourceCulture);
            }
        }
        
        public static string AssignMediaToPerson {
            get {
                return ResourceManager.GetString("AssignMediaToPerson", resourceCulture);
            }
        }
        
        public static string AuthorizationListHelpText {
            get {
                return ResourceManager.GetString("AuthorizationListHelpText", resourceCulture);
            }
        }
        
        public static string AuthorizationListHelpTextHeader {
            get {
                return ResourceManager.GetString("AuthorizationListHelpTextHeader", resourceCulture);
            }
        }
        
        public static string AuthorizationListTabHeader {
            get {
                return ResourceManager.GetString("AuthorizationListTabHeader", resourceCulture);
            }
        }
        
        public static string AuthorizedComponentsLabel {
            get {
                return ResourceManager.GetString("AuthorizedComponentsLabel", resourceCulture);
            }
        }
        
        public static string AutoUpdateDistanceNotAvailableStandardAndFocus {
            get {
                return ResourceManager.GetString("AutoUpdateDistanceNotAvailableStandardAndFocus", resourceCulture);
            }
        }
        
        public static string AvailableComponentsLabel {
            get {
                return ResourceManager.GetString("AvailableComponentsLabel", resourceCulture);
            }
        }
        
        public static string AvailableDoorGroupsLabel {
            get {
                return ResourceManager.GetString("AvailableDoorGroupsLabel", resourceCulture);
            }
        }
        
        public static string AvailableElectronicComponentsLabel {
            get {
                return ResourceManager.GetString("AvailableElectronicComponentsLabel", resourceCulture);
            }
        }
        
        public static string AvailableMedia {
            get {
                return ResourceManager.GetString("AvailableMedia", resourceCulture);
            }
        }
        
        public static string AvailableMedium {
            get {
                return ResourceManager.GetString("AvailableMedium", resourceCulture);
            }
        }
        
        public static string BlackListElectronicComponentsTab {
            get {
                return ResourceManager.GetString("BlackListElectronicComponentsTab", resourceCulture);
            }
        }
        
        public static string ClosuresRemovedMessage {
            get {
                return ResourceManager.GetString("ClosuresRemovedMessage", resourceCulture);
            }
        }
        
        public static string CommunicationHelpText {
            get {
                return ResourceManager.GetString("CommunicationHelpText", resourceCulture);
            }
        }
        
        public static string CommunicationHelpTextHeader {
            get {
                return ResourceManager.GetString("CommunicationHelpTextHeader", resourceCulture);
            }
        }
        
        public static string CommunicationTabHeader {
            get {
                return ResourceManager.GetString("CommunicationTabHeader", resourceCulture);
            }
        }
        
        public static string ComponentInitializationDate {
            get {
                return ResourceManager.GetString("ComponentInitializationDate", resourceCulture);
            }
        }
        
        public static string Days {
            get {
                return ResourceManager.GetString("Days", resourceCulture);
            }
        }
        
        public static string DeniedComponentsLabel {
            get {
                return ResourceManager.GetString("DeniedComponentsLabel", resourceCulture);
            }
        }
        
        public static string DeniedDoorGroupsLabel {
            get {
                return ResourceManager.GetString("DeniedDoorGroupsLabel", resourceCulture);
            }
        }
        
        public static string DeniedElectronicComponentsLabel {
            get {
                return ResourceManager.GetString("DeniedElectronicComponentsLabel", resourceCulture);
            }
        }
        
        public static string DesignationReorderListTitle {
            get {
                return ResourceManager.GetString("DesignationReorderListTitle", resourceCulture);
            }
        }
        
        public static string DuplicateMediaDialogTitle {
            get {
                return ResourceManager.GetString("DuplicateMediaDialogTitle", resourceCulture);
            }
        }
        
        public static string EditingAffectsMediaDepotMessage {
            get {
                return ResourceManager.GetString("EditingAffectsMediaDepotMessage", resourceCulture);
            }
        }
        
        public static string ElectronicallyAuthorized {
            get {
                return ResourceManager.GetString("ElectronicallyAuthorized", resourceCulture);
            }
        }
        
        public static string EndDateTo {
            get {
                return ResourceManager.GetString("EndDateTo", resourceCulture);
            }
        }
        
        public static string EventsHelpText {
            get {
                return ResourceManager.GetString("EventsHelpText", resourceCulture);
            }
        }
        
        public static string EventsHelpTextHeader {
            get {
                return ResourceManager.GetString("EventsHelpTextHeader", resourceCulture);
            }
        }
        
        public static string EventsTabHeader {
            get {
                return ResourceManager.GetString("EventsTabHeader", resourceCulture);
            }
        }
        
        public static string ExecuteLiveJob {
            get {
                return ResourceManager.GetString("ExecuteLiveJob", resourceCulture);
            }
        }
        
        public static string From {
            get {
                return ResourceManager.GetString("From", resourceCulture);
            }
        }
        
        public static string InfoTabLabel {
            get {
                return ResourceManager.GetString("InfoTabLabel", resourceCulture);
            }
        }
        
        public static string InitiakizationMediaDetailTabLabel {
            get {
                return ResourceManager.GetString("InitiakizationMediaDetailTabLabel", resourceCulture);
            }
        }
        
        public static string InitializationMediaGridLoadFailedInfoBarButtonText {
            get {
                return ResourceManager.GetString("InitializationMediaGridLoadFailedInfoBarButtonText", resourceCulture);
            }
        }
        
        public static string InitializationMediaGridLoadFailedInfoBarCaption {
            get {
                return ResourceManager.GetString("InitializationMediaGridLoadFailedInfoBarCaption", resourceCulture);
            }
        }
        
        public static string InitializationMediaGridLoadFailedInfoBarMessage {
            get {
                return ResourceManager.GetString("InitializationMediaGridLoadFailedInfoBarMessage", resourceCulture);
            }
        }
        
        public static string InitializationMediumDetailsLoadFailedInfoBarMessage {
            get {
                return ResourceManager.GetString("InitializationMediumDetailsLoadFailedInfoBarMessage", resourceCulture);
            }
        }
        
        public static string LMWDataLoadFailedInfoBarMessage {
            get {
                return ResourceManager.GetString("LMWDataLoadFailedInfoBarMessage", resourceCulture);
            }
        }
        
        public static string LMWStatusWasSetButNoComponentDeniedConfirmation {
            get {
                return ResourceManager.GetString("LMWStatusWasSetButNoComponentDeniedConfirmation", resourceCulture);
            }
        }
        
        public static string LMWStatusWasSetButNoComponentDeniedConfirmationHeader {
            get {
                return ResourceManager.GetString("LMWStatusWasSetButNoComponentDeniedConfirmationHeader", resourceCulture);
            }
        }
        
        public static string LMWStatusWillBeSetButNoComponentDeniedConfirmation {
            get {
                return ResourceManager.GetString("LMWStatusWillBeSetButNoComponentDeniedConfirmation", resourceCulture);
            }
        }
        
        public static string LMWStatusWillBeSetButNoComponentDeniedConfirmationHeader {
            get {
                return ResourceManager.GetString("LMWStatusWillBeSetButNoComponentDeniedConfirmationHeader", resourceCulture);
            }
        }
        
        public static string LoadDesignationsFailedMessage {
            get {
                return ResourceManager.GetString("LoadDesignationsFailedMessage", resourceCulture);
            }
        }
        
        public static string LoadMediaDepotFailedMessage {
            get {
                return ResourceManager.GetString("LoadMediaDepotFailedMessage", resourceCulture);
            }
        }
        
        public static string LockCodeListTabHeader {
            get {
                return ResourceManager.GetString("LockCodeListTabHeader", resourceCulture);
            }
        }
        
        public static string LostMediaWizardMessage {
            get {
                return ResourceManager.GetString("LostMediaWizardMessage", resourceCulture);
            }
        }
        
        public static string LostMediumWizardTitle {
            get {
                return ResourceManager.GetString("LostMediumWizardTitle", resourceCulture);
            }
        }
        
        public static string MediaAccessProfileAssignmentSegmentCapacityLabel {
            get {
                return ResourceManager.GetString("MediaAccessProfileAssignmentSegmentCapacityLabel", resourceCulture);
            }
        }
        
        public static string MediaDepotDeleteButton {
            get {
                return ResourceManager.GetString("MediaDepotDeleteButton", resourceCulture);
            }
        }
        
        public static string MediaDepotDeleteConfirmation {
            get {
                return ResourceManager.GetString("MediaDepotDeleteConfirmation", resourceCulture);
            }
        }
        
        public static string MediaDepotDeleteConfirmationHeader {
            get {
                return ResourceManager.GetString("MediaDepotDeleteConfirmationHeader", resourceCulture);
            }
        }
        
        public static string MediaDepotDeleteFailed {
            get {
                return ResourceManager.GetString("MediaDepotDeleteFailed", resourceCulture);
            }
        }
        
        public static string MediaDepotDeleteSuccess {
            get {
                return ResourceManager.GetString("MediaDepotDeleteSuccess", resourceCulture);
            }
        }
        
        public static string MediaDepotListTitle {
            get {
                return ResourceManager.GetString("MediaDepotListTitle", resourceCulture);
            }
        }
        
        public static string MediaDepotSaveFailed {
            get {
                return ResourceManager.GetString("MediaDepotSaveFailed", resourceCulture);
            }
        }
        
        public static string MediaEditFormHeader {
            get {
                return ResourceManager.GetString("MediaEditFormHeader", resourceCulture);
            }
        }
        
        public static string MediaFullMutationJob {
            get {
                return ResourceManager.GetString("MediaFullMutationJob", resourceCulture);
            }
        }
        
        public static string MediaFullMutationPerson {
            get {
                return ResourceManager.GetString("MediaFullMutationPerson", resourceCulture);
            }
        }
        
        public static string MediaGridLoadFailedInfoBarButtonText {
            get {
                return ResourceManager.GetString("MediaGridLoadFailedInfoBarButtonText", resourceCulture);
            }
        }
        
        public static string MediaGridLoadFailedInfoBarCaption {
            get {
                return ResourceManager.GetString("MediaGridLoadFailedInfoBarCaption", resourceCulture);
            }
        }
        
        public static string MediaGridLoadFailedInfoBarMessage {
            get {
                return ResourceManager.GetString("MediaGridLoadFailedInfoBarMessage", resourceCulture);
            }
        }
        
        public static string MediaLinkColumnHeader {
            get {
                return ResourceManager.GetString("MediaLinkColumnHeader", resourceCulture);
            }
        }
        
        public static string MediaLiveMutationDescription {
            get {
                return ResourceManager.GetString("MediaLiveMutationDescription", resourceCulture);
            }
        }
        
        public static string MediaLiveMutationNoJob {
            get {
                return ResourceManager.GetString("MediaLiveMutationNoJob", resourceCulture);
            }
        }
        
        public static string MediaLiveMutationSaveButtonText {
            get {
                return ResourceManager.GetString("MediaLiveMutationSaveButtonText", resourceCulture);
            }
        }
        
        public static string MediaLiveMutationTitle {
            get {
                return ResourceManager.GetString("MediaLiveMutationTitle", resourceCulture);
            }
        }
        
        public static string MediaManagementStatusTabHeader {
            get {
                return ResourceManager.GetString("MediaManagementStatusTabHeader", resourceCulture);
            }
        }
        
        public static string MediaManagementStatusTitle {
            get {
                return ResourceManager.GetString("MediaManagementStatusTitle", resourceCulture);
            }
        }
        
        public static string MediaMassEditDialogTitle {
            get {
                return ResourceManager.GetString("MediaMassEditDialogTitle", resourceCulture);
            }
        }
        
        public static string MediaMutationText {
            get {
                return ResourceManager.GetString("MediaMutationText", resourceCulture);
            }
        }
        
        public static string MediaMutationTimeoutInfo {
            get {
                return ResourceManager.GetString("MediaMutationTimeoutInfo", resourceCulture);
            }
        }
        
        public static string MediaNotToEdit {
            get {
                return ResourceManager.GetString("MediaNotToEdit", resourceCulture);
            }
        }
        
        public static string MediaTabHeader {
            get {
                return ResourceManager.GetString("MediaTabHeader", resourceCulture);
            }
        }
        
        public static string MediaToEdit {
            get {
                return ResourceManager.GetString("MediaToEdit", resourceCulture);
            }
        }
        
        public static string MediumDeleteConfirmation {
            get {
                return ResourceManager.GetString("MediumDeleteConfirmation", resourceCulture);
            }
        }
        
        public static string MediumDeleteConfirmationHeader {
            get {
                return ResourceManager.GetString("MediumDeleteConfirmationHeader", resourceCulture);
            }
        }
        
        public static string MediumDeleteFailed {
            get {
                return ResourceManager.GetString("MediumDeleteFailed", resourceCulture);
            }
        }
        
        public static string MediumDeleteSuccess {
            get {
                return ResourceManager.GetString("MediumDeleteSuccess", resourceCulture);
            }
        }
        
        public static string MediumDetailsLoadFailed {
            get {
                return ResourceManager.GetString("MediumDetailsLoadFailed", resourceCulture);
            }
        }
        
        public static string MediumDetailsLoadFailedInfoBarMessage {
            get {
                return ResourceManager.GetString("MediumDetailsLoadFailedInfoBarMessage", resourceCulture);
            }
        }
        
        public static string MediumFullJobsPrepareErrorMessage {
            get {
                return ResourceManager.GetString("MediumFullJobsPrepareErrorMessage", resourceCulture);
            }
        }
        
        public static string MediumFullMutationSaveButtonText {
            get {
                return ResourceManager.GetString("MediumFullMutationSaveButtonText", resourceCulture);
            }
        }
        
        public static string MediumFullMutationTitle {
            get {
                return ResourceManager.GetString("MediumFullMutationTitle", resourceCulture);
            }
        }
        
        public static string MediumJobsTabLabel {
            get {
                return ResourceManager.GetString("MediumJobsTabLabel", resourceCulture);
            }
        }
        
        public static string MediumKindElectronic {
            get {
                return ResourceManager.GetString("MediumKindElectronic", resourceCulture);
            }
        }
        
        public static string MediumKindMechanic {
            get {
                return ResourceManager.GetString("MediumKindMechanic", resourceCulture);
            }
        }
        
        public static string MediumListLoadFailedInfoBarMessage {
            get {
                return ResourceManager.GetString("MediumListLoadFailedInfoBarMessage", resourceCulture);
            }
        }
        
        public static string MediumMutationLogCanceled {
            get {
                return ResourceManager.GetString("MediumMutationLogCanceled", resourceCulture);
            }
        }
        
        public static string MediumMutationLogCommunicationError {
            get {
                return ResourceManager.GetString("MediumMutationLogCommunicationError", resourceCulture);
            }
        }
        
        public static string MediumMutationLogCorruptedMedium {
            get {
                return ResourceManager.GetString("MediumMutationLogCorruptedMedium", resourceCulture);
            }
        }
        
        public static string MediumMutationLogError {
            get {
                return ResourceManager.GetString("MediumMutationLogError", resourceCulture);
            }
        }
        
        public static string MediumMutationLogFinished {
            get {
                return ResourceManager.GetString("MediumMutationLogFinished", resourceCulture);
            }
        }
        
        public static string MediumMutationLogIncorrectMedium {
            get {
                return ResourceManager.GetString("MediumMutationLogIncorrectMedium", resourceCulture);
            }
        }
        
        public static string MediumMutationLogIncorrectMediumFound {
            get {
                return ResourceManager.GetString("MediumMutationLogIncorrectMediumFound", resourceCulture);
            }
        }
        
        public static string MediumMutationLogNotFound {
            get {
                return ResourceManager.GetString("MediumMutationLogNotFound", resourceCulture);
            }
        }
        
        public static string MediumMutationLogStarted {
            get {
                return ResourceManager.GetString("MediumMutationLogStarted", resourceCulture);
            }
        }
        
        public static string MediumMutationNoJob {
            get {
                return ResourceManager.GetString("MediumMutationNoJob", resourceCulture);
            }
        }
        
        public static string MediumNotDeniedOnComponentsMessage {
            get {
                return ResourceManager.GetString("MediumNotDeniedOnComponentsMessage", resourceCulture);
            }
        }
        
        public static string MediumOwner {
            get {
                return ResourceManager.GetString("MediumOwner", resourceCulture);
            }
        }
        
        public static string MediumTimeProfile {
            get {
                return ResourceManager.GetString("MediumTimeProfile", resourceCulture);
            }
        }
        
        public static string MutationNumberReset {
            get {
                return ResourceManager.GetString("MutationNumberReset", resourceCulture);
            }
        }
        
        public static string OptionsTabLabel {
            get {
                return ResourceManager.GetString("OptionsTabLabel", resourceCulture);
            }
        }
        
        public static string PerformanceProfile {
            get {
                return ResourceManager.GetString("PerformanceProfile", resourceCulture);
            }
        }
        
        public static string PersonGroupCaption {
            get {
                return ResourceManager.GetString("PersonGroupCaption", resourceCulture);
            }
        }
        
        public static string RemoveComponentAuthorizationTabHeader {
            get {
                return ResourceManager.GetString("RemoveComponentAuthorizationTabHeader", resourceCulture);
            }
        }
        
        public static string RemoveComponentAuthorizationText {
            get {
                return ResourceManager.GetString("RemoveComponentAuthorizationText", resourceCulture);
            }
        }
        
        public static string RemoveComponentAuthorizationTextHeader {
            get {
                return ResourceManager.GetString("RemoveComponentAuthorizationTextHeader", resourceCulture);
            }
        }
        
        public static string RemoveComponentListTabHeader {
            get {
                return ResourceManager.GetString("RemoveComponentListTabHeader", resourceCulture);
            }
        }
        
        public static string RemoveComponentListText {
            get {
                return ResourceManager.GetString("RemoveComponentListText", resourceCulture);
            }
        }
        
        public static string RemoveComponentListTextHeader {
            get {
                return ResourceManager.GetString("RemoveComponentListTextHeader", resourceCulture);
            }
        }
        
        public static string ReportLanguages {
            get {
                return ResourceManager.GetString("ReportLanguages", resourceCulture);
            }
        }
        
        public static string ReportTypes {
            get {
                return ResourceManager.GetString("ReportTypes", resourceCulture);
            }
        }
        
        public static string SelectedMedium {
            get {
                return ResourceManager.GetString("SelectedMedium", resourceCulture);
            }
        }
        
        public static string SelectManagementStatus {
            get {
                return ResourceManager.GetString("SelectManagementStatus", resourceCulture);
            }
        }
        
        public static string StartDateFrom {
            get {
                return ResourceManager.GetString("StartDateFrom", resourceCulture);
            }
        }
        
        public static string TargetMedia {
            get {
                return ResourceManager.GetString("TargetMedia", resourceCulture);
            }
        }
        
        public static string TimeProfileHeader {
            get {
                return ResourceManager.GetString("TimeProfileHeader", resourceCulture);
            }
        }
        
        public static string To {
            get {
                return ResourceManager.GetString("To", resourceCulture);
            }
        }
        
        public static string TransactionsTab {
            get {
                return ResourceManager.GetString("TransactionsTab", resourceCulture);
            }
        }
        
        public static string UnassignedAccessProfiles {
            get {
                return ResourceManager.GetString("UnassignedAccessProfiles", resourceCulture);
            }
        }
        
        public static string UsedSegmentSize {
            get {
                return ResourceManager.GetString("UsedSegmentSize", resourceCulture);
            }
        }
        
        public static string ValidationActivated {
            get {
                return ResourceManager.GetString("ValidationActivated", resourceCulture);
            }
        }
        
        public static string ValidationHelpText {
            get {
                return ResourceManager.GetString("ValidationHelpText", resourceCulture);
            }
        }
        
        public static string ValidationHelpTextHeader {
            get {
                return ResourceManager.GetString("ValidationHelpTextHeader", resourceCulture);
            }
        }
        
        public static string ValidationTabHeader {
            get {
                return ResourceManager.GetString("ValidationTabHeader", resourceCulture);
            }
        }
        
        public static string ValidityEndActive {
            get {
                return ResourceManager.GetString("ValidityEndActive", resourceCulture);
            }
        }
        
        public static string ValidityHelpText {
            get {
                return ResourceManager.GetString("ValidityHelpText", resourceCulture);
            }
        }
        
        public static string ValidityHelpTextHeader {
            get {
                return ResourceManager.GetString("ValidityHelpTextHeader", resourceCulture);
            }
        }
        
        public static string ValidityStartActive {
            get {
                return ResourceManager.GetString("ValidityStartActive", resourceCulture);
            }
        }
        
        public static string ValidityTabDateHeader {
            get {
                return ResourceManager.GetString("ValidityTabDateHeader", resourceCulture);
            }
        }
        
        public static string ValidityTabHeader {
            get {
                return ResourceManager.GetString("ValidityTabHeader", resourceCulture);
            }
        }
        
        public static string ValidityTabHeaderStandardAndFocus {
            get {
                return ResourceManager.GetString("ValidityTabHeaderStandardAndFocus", resourceCulture);
            }
        }
    }
}
