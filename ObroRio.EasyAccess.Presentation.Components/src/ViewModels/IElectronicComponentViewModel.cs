using System;
using System.Collections.Generic;
using System.ComponentModel;
using ObroRio.EasyAccess.Data.Model.Calendars;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.Model.GarbeRia;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;
using ObroRio.EasyAccess.Presentation.Common.Helpers;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;

namespace ObroRio.EasyAccess.Presentation.Components.ViewModels
{
    /// <summary>
    /// View model contract for the electronic lock of a door. Every property is get-only, so the
    /// screen reads state here and changes it only through the commands and the setter methods.
    /// </summary>
    public interface IElectronicComponentViewModel : IEntityViewModel<ElectronicComponent>, IComponentViewModel
    {
        /// <summary>
        /// Function - Unique Number for cylinder identification
        /// </summary>
        int CylinderCode { get; }
        /// <summary>
        /// Function - PreCard PosAB, PreCard ofA, CardOnDemand
        /// </summary>
        string CylinderType { get; }
        /// <summary>
        /// Function - Internal info about execution of the cylinder. See alias description
        /// </summary>
        string CylinderModel { get; }
        /// <summary>
        /// Nullable because the model may be unset. It is kept beside the display text
        /// CylinderModel, so code can compare on the number and show the string.
        /// </summary>
        int? CylinderModelId { get; }
        /// <summary>
        /// Function - Describes if the cylinder must be power up for serial connection.
        /// </summary>
        string CylinderMountingType { get; }
        /// <summary>
        /// Function - Internal cylinder status decribing if the cylinder is usable or not. At the moment: 2005 =&gt; CARD_ON_DEMAND_UNBLOCKED; A32785 =&gt; CARD_ON_DEMAND_BLOCKED
        /// </summary>
        string FunctionalStatus { get; }
        /// <summary>
        /// Function - Status of the battery: good, wearing, dummy
        /// </summary>
        string BatteryStatus { get; }
        /// <summary>
        /// Nullable numeric key behind the BatteryStatus text. Null means no status has been
        /// recorded.
        /// </summary>
        int? BatteryStatusId { get; }
        /// <summary>
        /// Function - Date battery was inserted or changed
        /// </summary>
        DateTime? BatteryStatusDate { get; }
        /// <summary>
        /// Function - transaction limit written both in cylinder memory and on medium upon assignment
        /// Default value – 200
        /// </summary>
        int? TransactionLimit { get; }
        /// <summary>
        /// Function - Electronic component mutation number stored in cylinder and assigned on medium upon authorization. This identifies the locking plan the cylinder refers.
        /// </summary>
        int MutationNumber { get; }
        /// <summary>
        /// Function - Flag used by Admin. Software in order to write an electronic medium also if no cylinder with that mutation number was found in the system
        /// </summary>
        bool IgnoreMutationNumber { get; }
        /// <summary>
        /// Function - Shows internal info about the cylinder
        /// </summary>
        string SwConfig { get; }
        /// <summary>
        /// Function - Max cylinder code value allowed for that cylinder type
        /// </summary>
        int CylinderCodeMax { get; }
        /// <summary>
        /// Function - If mutation used by admin software has also an associated date interval in that time interval the credential is considered as valid.
        /// </summary>
        bool? StartDateActive { get; }
        /// <summary>
        /// Data/Ora inizio
        ///
        /// </summary>
        DateTime? StartDate { get; }
        /// <summary>
        /// Function - If Admin software is used this flag is to enable or disable the given end date on the specific cylinder. If the value is false the end date is considered as not valid and is not written on passive medium upon authorization procedure
        /// </summary>
        bool StartDateEnabled { get; }
        /// <summary>
        /// Kept apart from StartDateEnabled, so a date can be enabled and still fail validation.
        /// Check both before using StartDate.
        /// </summary>
        bool IsStartDateValid { get; }
        /// <summary>
        /// Function - If mutation used by admin software has also an associated date interval in that time interval the credential is considered as valid.
        /// </summary>
        bool? EndDateActive { get; }
        /// <summary>
        /// Data/Ora fine
        ///
        /// </summary>
        DateTime? EndDate { get; }
        /// <summary>
        /// Function - If Admin software is used this flag is to enable or disable the given end date on the specific cylinder. If the value is false the end date is considered as not valid and is not written on passive medium upon authorization procedure
        /// </summary>
        bool EndDateEnabled { get; }
        /// <summary>
        /// Same pairing as IsStartDateValid, but for EndDate and EndDateEnabled.
        /// </summary>
        bool IsEndDateValid { get; }
        /// <summary>
        /// Description - Available Free Pass Modes
        /// Function - Identify the Free Pass Mode of the cylinder. Values:
        /// 00 =&gt; PASS ONLY WITH VALID OPERATION MEDIUM
        /// 01 =&gt; FP PERMITTED BY OPEN
        /// 02 =&gt; FP NOT VALID ON CLOSED
        /// 03 =&gt; STATUS ON
        /// 04 =&gt; STATUS OFF
        /// 05 =&gt; TOGGLE STAND ON
        /// </summary>
        string FreePassMode { get; }
        /// <summary>
        /// Numeric code behind the FreePassMode text, using the values listed above. Unlike the
        /// battery and model ids it is not nullable, so it always holds a value.
        /// </summary>
        int FreePassModeId { get; }
        /// <summary>
        /// Description - Available Battery Status
        /// Function - Defines the electric status in the battery exhaust condition. Possible values:
        /// 00 – Locked
        /// 01 – Unlocked
        /// 02 – Unchanged
        /// </summary>
        int BatteryOffStatusId { get; }
        /// <summary>
        /// Display text for BatteryOffStatusId. The id is the value to compare on.
        /// </summary>
        string BatteryOffStatus { get; }
        /// <summary>
        /// Description - Available Validation Modes
        /// Function - Defines the way a passive medium must be programmed/authorized to let the component to read and accept it. At the moment possible choices are
        /// 00 WriteNormalEM
        /// 01 WriteNormalAndMasterEM
        /// </summary>
        int ValidationModeId { get; }
        /// <summary>
        /// Display text for ValidationModeId.
        /// </summary>
        string ValidationMode { get; }
        /// <summary>
        /// Function - Internal value, describes if the transactions are to be recorded on medium in case of their provisioning
        ///
        /// </summary>
        bool WriteTransactionOnMedium { get; }
        /// <summary>
        /// Each Enabled flag here says whether the matching setting may be edited for this
        /// cylinder. It is separate from the setting's own value.
        /// </summary>
        bool WriteTransactionOnMediumEnabled { get; }
        /// <summary>
        /// Function - Internal value, describes if the DeniedList is to be recorded on medium in case of their provisioning
        ///
        /// </summary>
        bool CylinderCodeListOnMedium { get; }
        /// <summary>
        /// Edit flag for CylinderCodeListOnMedium, following the same pattern as
        /// WriteTransactionOnMediumEnabled.
        /// </summary>
        bool CylinderCodeListOnMediumEnabled { get; }
        /// <summary>
        /// Enabled
        /// </summary>
        bool LogBatteryStatus { get; }
        /// <summary>
        /// Function - Number of battery status events stored in electronic component
        /// </summary>
        int NumberOfBatteryStatus { get; }
        /// <summary>
        /// Capability flags. When false, the matching log setting and its counter do not apply to
        /// this cylinder.
        /// </summary>
        bool HasLogBatteryStatusFunction { get; }
        bool HasLogTransactionsFunction { get; }
        /// <summary>
        /// Enabled
        /// </summary>
        bool LogTransactions { get; }
        /// <summary>
        /// Function - Number of transactions events stored in electronic component
        /// </summary>
        int NumberOfTransactions { get; }
        /// <summary>
        /// Each of these settings comes as a value and an Enabled pair. The value holds the
        /// setting, and the Enabled flag controls whether it can be edited.
        /// </summary>
        bool AllowAccessOnError { get; }
        bool AllowAccessOnErrorEnabled { get; }
        bool OfflineManaged { get; }
        string SwVersion { get; }
        int? UiuNumber { get; }
        string BatchNumber { get; }
        bool CalendarFunctionEnabled { get; }
        int? CalendarId { get; }
        /// <summary>
        /// Nullable ids and objects such as CalendarId, Calendar, UiuDevice and TimeProfile may be
        /// absent. Check them for null before use.
        /// </summary>
        bool IsLockingPlanSeaNet { get; }
        int? ComponentTimeProfileId { get; }
        string ComponentTimeProfileDescription { get; }
        bool ComponentTimeProfileEnabled { get; }
        bool VisualSignaling { get; }
        bool VisualSignalingEnabled { get; }
        bool SoundSignaling { get; }
        bool SoundSignalingEnabled { get; }
        bool OperationModeLed { get; }
        bool OperationModeLedEnabled { get; }
        Calendar Calendar { get; }
        UiuDevice UiuDevice { get; }
        ComponentTimeProfile TimeProfile { get; }
        /// <summary>
        /// While this is true, the list properties may still be filling.
        /// </summary>
        bool IsLoading { get; }
        ICollection<ElectronicMediumBase> DeniedMedia { get; }

        #region View Model Lists Properties
        /// <summary>
        /// The assigned and unassigned lists are the two sides of the door group picker. The
        /// Selected lists hold the rows marked on each side, and the assign and unassign commands
        /// act on those.
        /// </summary>
        System.ComponentModel.BindingList<DoorGroupItem> AssignedDoorGroupList { get; }
        System.ComponentModel.BindingList<DoorGroupItem> UnassignedDoorGroupList { get; }
        System.ComponentModel.BindingList<DoorGroupItem> SelectedAssignedDoorGroupList { get; }
        System.ComponentModel.BindingList<DoorGroupItem> SelectedUnassignedDoorGroupList { get; }
        System.Windows.Input.ICommand UnassignDoorGroupCommand { get; }
        System.Windows.Input.ICommand AssignDoorGroupCommand { get; }

        /// <summary>
        /// Denied media work like the door group picker. The make-denied and make-available
        /// commands move the selected rows between the two sides.
        /// </summary>
        System.ComponentModel.BindingList<MediumItemViewModel> DeniedElectronicMediumList { get; }
        System.ComponentModel.BindingList<MediumItemViewModel> SelectedDeniedElectronicMediumList { get; }
        System.ComponentModel.BindingList<MediumItemViewModel> SelectedAvailableElectronicMediumList { get; }
        System.ComponentModel.BindingList<TransferViewModelItem> Transfers { get; }
        System.ComponentModel.BindingList<MediumItemViewModel> WhiteListedMedia { get; }
        #endregion View Model Lists Properties

        #region Commands

        System.Windows.Input.ICommand MakeElectronicMediumDeniedCommand
        {
            get;
        }

        System.Windows.Input.ICommand MakeElectronicMediumAvailableCommand
        {
            get;
        }
        /// <summary>
        /// Clears the recorded battery status of this component.
        /// </summary>
        System.Windows.Input.ICommand ResetComponentBatteryStatusCommand { get; }

        System.Windows.Input.ICommand LinkClickedCommand { get; }
        #endregion Commands

        /// <summary>
        /// Returns the view model itself, so calls can be chained after loading a new entity.
        /// </summary>
        IElectronicComponentViewModel SetEntityElectronicComponent(ElectronicComponent electronicComponent);
        /// <summary>
        /// Must be set before any command that starts a job is run.
        /// </summary>
        void SetJobTriggeringHandler(ObroRio.EasyAccess.Presentation.Common.Helpers.JobTriggeringHandler jobTriggeringHandlerParameter);
        System.Windows.Input.ICommand TransactionCylinderCodeLinkClicked { get; }
    }
}
