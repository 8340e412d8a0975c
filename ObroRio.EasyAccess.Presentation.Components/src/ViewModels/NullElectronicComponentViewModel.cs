/*
 * Stands in for an electronic component view model when no component is selected, so views can
 * bind to it instead of to null. Its properties return fixed values, mostly empty strings, false,
 * null or zero, and its edit, validation and setup methods do nothing or report success. The one
 * method that does real work is SetEntityElectronicComponent. It uses the services stored by the
 * constructor to build a philosophy-specific view model for a component, sets that component on it
 * and returns it, leaving this instance unchanged. The only shared state is the read-only service
 * fields, assigned once in the constructor and read only by that method.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using GalaSoft.MvvmLight.Messaging;
using ObroRio.EasyAccess.Common.Core;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.Model;
using ObroRio.EasyAccess.Data.Model.Calendars;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.Model.GarbeRia;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;
using ObroRio.EasyAccess.Data.WriteStore;
using ObroRio.EasyAccess.Presentation.Common;
using ObroRio.EasyAccess.Presentation.Common.Helpers;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Presentation.Components.ViewModels.Focus;
using ObroRio.EasyAccess.Presentation.Components.ViewModels.FocusPro;
using ObroRio.EasyAccess.Presentation.Components.ViewModels.Standard;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Components.ViewModels
{
    /// <summary>
    /// Getters compute their values on every read and have no backing fields. The one exception is
    /// IsBusyHeader, so every reader sees the same placeholder values.
    /// </summary>
    public class NullElectronicComponentViewModel : ViewModelBase, IElectronicComponentViewModel
    {
        /// <summary>
        /// These fields are read only by SetEntityElectronicComponent, which passes them unchanged
        /// to the philosophy-specific constructor.
        /// </summary>
        private readonly IComponentsManager componentsManager;
        private readonly IJobManager jobsManager;
        private readonly IMediaManager mediaManager;
        private readonly ICurrentUserManager currentUserManager;
        private readonly IUiServicesFacade uiServicesFacade;
        private readonly IDatesValidator datesValidator;
        private readonly IUnitOfWorkService unitOfWork;
        private readonly ILogger logger;
        private readonly ICommandBus commandBus;

        /// <summary>
        /// Non-nullable counts and ids report 0 through default(int), so a numeric binding shows 0
        /// rather than a blank.
        /// </summary>
        public int Count
        {
            get { return default(int); }
        }

        /// <summary>
        /// Text members return string.Empty rather than null, so string operations and text
        /// bindings get empty text without a null check.
        /// </summary>
        public string ArticleNumber
        {
            get { return string.Empty; }
        }

        public string Status
        {
            get { return string.Empty; }
        }

        public string ComponentStatus
        {
            get { return string.Empty; }

        }

        public string Description1
        {
            get { return string.Empty; }
        }

        public string Description2
        {
            get { return string.Empty; }
        }

        public string Note
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Together with CylinderCodeMax below, this is 0, so any comparison between the two sees
        /// equal values.
        /// </summary>
        public int CylinderCode
        {
            get { return default(int); }
        }

        public bool SummerTime
        {
            get { return false; }
        }

        public string CylinderType
        {
            get { return string.Empty; }
        }

        public string CylinderModel
        {
            get { return string.Empty; }

        }

        /// <summary>
        /// Nullable ids and numbers return null to mean no value, whereas non-nullable ids such as
        /// CylinderCode fall back to 0.
        /// </summary>
        public int? CylinderModelId
        {
            get { return null; }
        }

        public string CylinderMountingType
        {
            get { return string.Empty; }
        }

        public string FunctionalStatus
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// This and every other member whose name ends in Enabled returns false, so nothing bound
        /// to them reports an editable option.
        /// </summary>
        public bool FunctionalStatusEnabled
        {
            get { return false; }
        }

        public string BatteryStatus
        {
            get { return string.Empty; }
        }

        public int? BatteryStatusId
        {
            get { return null; }
        }

        public DateTime? BatteryStatusDate
        {
            get { return null; }
        }

        public int? TransactionLimit
        {
            get { return null; }
        }

        /// <summary>
        /// MutationNumber is 0 and IgnoreMutationNumber is false, so a consumer that compares
        /// mutation numbers sees 0 and is not told to skip the comparison.
        /// </summary>
        public int MutationNumber
        {
            get { return 0; }
        }

        public bool IgnoreMutationNumber
        {
            get { return false; }
        }

        public DateTime? SummerTimeStart
        {
            get { return null; }
        }

        public DateTime? SummerTimeEnd
        {
            get { return null; }
        }

        public string SwConfig
        {
            get { return string.Empty; }
        }

        public string CylinderComments
        {
            get { return string.Empty; }
        }

        public bool CloseOnLowBattery
        {
            get { return false; }
        }

        public int CylinderCodeMax
        {
            get { return default(int); }
        }

        /// <summary>
        /// This nullable flag is null, a third state distinct from both true and false, and the
        /// same holds for EndDateActive.
        /// </summary>
        public bool? StartDateActive
        {
            get { return null; }
        }

        public DateTime? StartDate
        {
            get { return null; }

        }

        public bool StartDateEnabled
        {
            get { return false; }
        }

        /// <summary>
        /// Reports valid so that an empty selection never shows a date error or blocks saving.
        /// </summary>
        public bool IsStartDateValid
        {
            get { return true; }
        }

        /// <summary>
        /// Null here while EndDate is never null, so code that reads EndDate without first checking
        /// this flag gets the current time rather than an empty date.
        /// </summary>
        public bool? EndDateActive
        {
            get { return null; }
        }

        /// <summary>
        /// Unlike the other dates, this one is not null: each read returns the current local time,
        /// so two reads give different values.
        /// </summary>
        public DateTime? EndDate
        {
            get { return DateTime.Now; }
        }

        public bool EndDateEnabled
        {
            get { return false; }
        }

        /// <summary>
        /// Stays true even though EndDate changes on every read, so no date comparison is made
        /// here.
        /// </summary>
        public bool IsEndDateValid
        {
            get { return true; }
        }

        public string FreePassMode
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// 0, the same as every other default(int) id. It is unlike BatteryOffStatusId and
        /// ValidationModeId, which return fixed non-zero values.
        /// </summary>
        public int FreePassModeId
        {
            get { return default(int); }
        }

        /// <summary>
        /// Fixed non-zero identifiers, unlike the default(int) ids around them. Any lookup or
        /// selector bound to these ids sees 3 and 1 here, not an unset value.
        /// </summary>
        public int BatteryOffStatusId
        {
            get { return 3; }
        }

        public string BatteryOffStatus
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// See BatteryOffStatusId above: this fixed value is also not default(int).
        /// </summary>
        public int ValidationModeId
        {
            get { return 1; }
        }

        public string ValidationMode
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Transaction, code list, battery and signalling options are all switched off, with their
        /// counts left at 0 below.
        /// </summary>
        public bool WriteTransactionOnMedium
        {
            get { return false; }
        }

        public bool WriteTransactionOnMediumEnabled
        {
            get { return false; }
        }

        public bool CylinderCodeListOnMedium
        {
            get { return false; }
        }

        public bool CylinderCodeListOnMediumEnabled
        {
            get { return false; }
        }

        public bool LogBatteryStatus
        {
            get { return false; }
        }

        public bool OperationModeLed
        {
            get { return false; }
        }

        public bool OperationModeLedEnabled
        {
            get { return false; }
        }

        public bool AcousticMode
        {
            get { return false; }
        }

        public string TransactionsSetup
        {
            get { return string.Empty; }
        }

        public string MediumCodeListSetup
        {
            get { return string.Empty; }
        }

        public bool EventSegmentBatteryStatusSetup
        {
            get { return false; }
        }

        /// <summary>
        /// Counts for battery status and transaction segments are 0, so any size or loop derived
        /// from them does no work.
        /// </summary>
        public int NumberOfBatteryStatus
        {
            get { return default(int); }
        }

        public bool HasLogBatteryStatusFunction
        {
            get { return false; }
        }

        public bool HasLogTransactionsFunction
        {
            get { return false; }
        }

        public bool LogTransactions
        {
            get { return false; }
        }

        public int EventSegmentNoOfBatteryStatus
        {
            get { return default(int); }
        }

        public bool EventSegmentTransactionSetup
        {
            get { return false; }
        }

        public int NumberOfTransactions
        {
            get { return default(int); }
        }

        public bool AllowAccessOnError
        {
            get { return false; }
        }

        public bool AllowAccessOnErrorEnabled
        {
            get { return false; }
        }

        public int EventSegmentNoOfTransactions
        {
            get { return default(int); }
        }

        public bool EventSegmentWriteErrorSetup
        {
            get { return false; }
        }

        public bool OfflineManaged
        {
            get { return false; }
        }

        public string SwVersion
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Null, like CalendarId and ComponentTimeProfileId further down, because the placeholder
        /// has no linked device, calendar or time profile.
        /// </summary>
        public int? UiuNumber
        {
            get { return null; }
        }

        public string BatchNumber
        {
            get { return string.Empty; }

        }

        public bool CalendarFunctionEnabled
        {
            get { return false; }
        }

        public string PerformanceProfile
        {
            get { return string.Empty; }
        }

        public int? CalendarId
        {
            get { return null; }
        }

        /// <summary>
        /// False here, so any branch that depends on this locking plan flag takes its false path
        /// while nothing is selected.
        /// </summary>
        public bool IsLockingPlanSeaNet
        {
            get { return false; }
        }

        public string CalendarName
        {
            get { return string.Empty; }
        }

        public int? ComponentTimeProfileId
        {
            get { return null; }
        }

        public string ComponentTimeProfileDescription
        {
            get { return string.Empty; }

        }

        public bool ComponentTimeProfileEnabled
        {
            get { return false; }

        }

        public bool VisualSignaling
        {
            get { return false; }
        }

        public bool VisualSignalingEnabled
        {
            get { return false; }
        }

        public bool SoundSignaling
        {
            get { return false; }
        }

        public bool SoundSignalingEnabled
        {
            get { return false; }
        }

        /// <summary>
        /// Edit and validation members are no-ops, so edits made while nothing is selected are
        /// discarded and no validation message is ever stored.
        /// </summary>
        public void BeginEdit()
        {
        }

        public void EndEdit()
        {

        }

        public void CancelEdit()
        {

        }

        /// <summary>
        /// Returns an empty string for every columnName, null included, which reports no error for
        /// that column.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                return string.Empty;
            }
        }

        public string Error
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Always true, so a save or navigation check that asks for validity is never blocked by
        /// the empty selection.
        /// </summary>
        public bool Validate()
        {
            return true;
        }

        /// <summary>
        /// Matches Validate, so checks through either member agree that the placeholder is valid.
        /// </summary>
        public bool IsValid
        {
            get { return true; }
        }

        /// <summary>
        /// All arguments, null included, are accepted and ignored, so Error and the indexer keep
        /// returning empty strings.
        /// </summary>
        public void SetValidationMessage(string property, string message)
        {
        }

        public void AppendValidationMessage(string property, string message)
        {
        }

        public void DeleteValidationMessages(string property)
        {
        }

        /// <summary>
        /// Id is 0 while Entity is null, so code that keys on Id sees 0 rather than a real
        /// component key.
        /// </summary>
        public int Id
        {
            get { return 0; }
        }

        public ElectronicComponent Entity
        {
            get { return null; }
        }

        /// <summary>
        /// False here, so the placeholder is not treated as an unsaved new component.
        /// </summary>
        public bool IsNew
        {
            get { return default(bool); }
        }

        /// <summary>
        /// True only on the placeholder, so callers can tell it apart from a real component view
        /// model.
        /// </summary>
        public bool IsEmpty
        {
            get { return true; }
        }


        /// <summary>
        /// The only settable member and the only one that keeps a value. It is stored in the
        /// auto-property, nothing in this class reads it, and setting it raises no change
        /// notification.
        /// </summary>
        public string IsBusyHeader { get; set; }

        /// <summary>
        /// Calendar, UiuDevice and TimeProfile are null, which is consistent with CalendarId,
        /// UiuNumber and ComponentTimeProfileId also being null.
        /// </summary>
        public Calendar Calendar
        {
            get { return null; }
        }

        public UiuDevice UiuDevice
        {
            get { return null; }
        }

        public ComponentTimeProfile TimeProfile
        {
            get { return null; }
        }

        /// <summary>
        /// Never reports loading, so busy indicators bound to it stay off.
        /// </summary>
        public bool IsLoading
        {
            get { return false; }
        }


        /// <summary>
        /// Collections and commands return null, not empty lists. Bindings show nothing, but code
        /// that enumerates them or executes them must check for null first.
        /// </summary>
        public ICollection<ElectronicMediumBase> DeniedMedia
        {
            get { return null; }
        }

        /// <summary>
        /// Only datesValidator, unitOfWork and logger are checked. The other services may be null
        /// here, and the failure then appears only later, inside the philosophy-specific
        /// constructor.
        /// </summary>
        public NullElectronicComponentViewModel(IComponentsManager componentsManager, IJobManager jobsManager, IMediaManager mediaManager,
            ICurrentUserManager currentUserManager, IUiServicesFacade uiServicesFacade, IDatesValidator datesValidator, IUnitOfWorkService unitOfWork, ILogger logger, ICommandBus commandBus)
        {
            // Only these three services are checked, and in this order, so when several of them
            // are null the exception names datesValidator first.
            if (datesValidator == null) throw new ArgumentNullException("datesValidator");
            if (unitOfWork == null) throw new ArgumentNullException("unitOfWork");
            if (logger == null) throw new ArgumentNullException("logger");

            this.componentsManager = componentsManager;
            this.jobsManager = jobsManager;
            this.mediaManager = mediaManager;
            this.currentUserManager = currentUserManager;
            this.uiServicesFacade = uiServicesFacade;
            this.datesValidator = datesValidator;
            this.unitOfWork = unitOfWork;
            this.logger = logger;
            this.commandBus = commandBus;
        }

        /// <summary>
        /// Does nothing. Use SetEntityElectronicComponent to get a view model that actually shows
        /// an entity.
        /// </summary>
        public void SetEntity(ElectronicComponent entity)
        {

        }

        /// <summary>
        /// The other view model is ignored and nothing is copied into this placeholder, so its
        /// values stay fixed.
        /// </summary>
        public void SetInternalsFrom(IEntityViewModel<ElectronicComponent> other)
        {
        }

        /// <summary>
        /// No entity is created, so Entity stays null afterwards.
        /// </summary>
        public void CreateEntity()
        {
        }

        /// <summary>
        /// Raises nothing. Because every getter returns a fixed value, there is no change to
        /// announce.
        /// </summary>
        public void RaisePropertyChanged()
        {
        }

        public BindingList<DoorGroupItem> AssignedDoorGroupList
        {
            get { return null; }
        }

        public BindingList<DoorGroupItem> UnassignedDoorGroupList
        {
            get { return null; }
        }

        public BindingList<DoorGroupItem> SelectedAssignedDoorGroupList
        {
            get { return null; }
        }

        public BindingList<DoorGroupItem> SelectedUnassignedDoorGroupList
        {
            get { return null; }
        }

        public BindingList<TransferViewModelItem> Transfers
        {
            get { return null; }
        }

        public BindingList<MediumItemViewModel> WhiteListedMedia
        {
            get { return null; }
        }

        public ICommand UnassignDoorGroupCommand
        {
            get { return null; }
        }

        public ICommand AssignDoorGroupCommand
        {
            get { return null; }
        }

        public BindingList<MediumItemViewModel> DeniedElectronicMediumList
        {
            get { return null; }
        }

        public BindingList<MediumItemViewModel> SelectedDeniedElectronicMediumList
        {
            get { return null; }
        }

        public BindingList<MediumItemViewModel> SelectedAvailableElectronicMediumList
        {
            get { return null; }
        }

        public ICommand MakeElectronicMediumDeniedCommand
        {
            get { return null; }
        }

        public ICommand MakeElectronicMediumAvailableCommand
        {
            get { return null; }
        }

        public ICommand ResetComponentBatteryStatusCommand
        {
            get { return null; }
        }

        public ICommand LinkClickedCommand
        {
            get { return null; }
        }

        #region [IElectronicComponentViewModel Members]

        /// <summary>
        /// Returns a new philosophy-specific view model for the component, or this placeholder when
        /// the argument is null. Callers must replace their reference with the return value,
        /// because this instance never changes.
        /// </summary>
        public IElectronicComponentViewModel SetEntityElectronicComponent(ElectronicComponent electronicComponent)
        {
            // A null component returns this placeholder. The caller therefore always gets a
            // non-null view model back unless an exception is thrown.
            if (electronicComponent == null)
                return this;

            // Every case assigns this variable or throws. If currentUserManager was passed as
            // null, the philosophy lookup just below throws before any view model is built.
            ElectronicComponentViewModel internalViewModel;

            // The philosophy is read on every call, so switching locking plans changes which
            // concrete view model the next call builds.
            switch (currentUserManager.GetCurrentLockingPlanPhilosophy())
            {
                case Philosophy.Standard:
                    // The last constructor argument is passed as null in all three branches.
                    internalViewModel = new Standard.ElectronicComponentViewModel(componentsManager, jobsManager,
                        mediaManager,
                        currentUserManager, unitOfWork, uiServicesFacade, datesValidator, logger, commandBus, null);
                    break;
                case Philosophy.Focus:
                    // Focus and FocusPro receive the same arguments in the same order as Standard.
                    // That order differs from this class's constructor, since unitOfWork comes
                    // before uiServicesFacade and datesValidator, so keep the positions aligned
                    // when changing either signature.
                    internalViewModel = new Focus.ElectronicComponentViewModel(componentsManager, jobsManager,
                        mediaManager,
                        currentUserManager, unitOfWork, uiServicesFacade, datesValidator, logger, commandBus, null);
                    break;
                case Philosophy.FocusPro:
                    internalViewModel = new FocusPro.ElectronicComponentViewModel(componentsManager, jobsManager,
                        mediaManager,
                        currentUserManager, unitOfWork, uiServicesFacade, datesValidator, logger, commandBus, null);
                    break;
                // Any philosophy outside these three throws, so a new philosophy needs its own
                // case added here.
                default:
                    throw new ArgumentException("Unknown philosophy");
            }

            // SetEntity is called after construction, so the entity is in place before the view
            // model is returned.
            internalViewModel.SetEntity(electronicComponent);

            // A fresh instance is returned on each call with a non-null component, so two calls
            // for the same component give two distinct view models.
            return internalViewModel;
        }

        /// <summary>
        /// Null like the other commands, so a binding that invokes it must tolerate a missing
        /// command.
        /// </summary>
        public ICommand TransactionCylinderCodeLinkClicked
        {
            get { return null; }
        }

        /// <summary>
        /// The handler is neither stored nor forwarded, so view models built later by
        /// SetEntityElectronicComponent do not receive it from this placeholder.
        /// </summary>
        public void SetJobTriggeringHandler(JobTriggeringHandler jobTriggeringHandlerParameter)
        {
        }

        #endregion
    }
}
