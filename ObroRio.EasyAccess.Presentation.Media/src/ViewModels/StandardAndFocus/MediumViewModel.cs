/*
 * Extends the common medium view model with the Standard and Focus behaviour: switches that enable
 * grids and fields, a medium time profile chosen by name, and two component lists the user moves
 * items between. Each switch combines whether the medium is electronic, whether it is Lost, the
 * Vinet flag of its locking plan, and what the Standard and Focus rules for the medium support. A
 * chosen time profile is kept as an id/name pair and written into the medium's access profile
 * through the job triggering handler. OnValidate checks the time profile, battery status and event
 * settings and clears any that are not allowed, while ValidateSpecific adds the start and end date
 * checks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Autofac;
using GalaSoft.MvvmLight;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Presentation.Common;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Changes;
using ObroRio.EasyAccess.Common.Services.MediaBusinessLogic;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.DataLayer;
using ObroRio.EasyAccess.Data.Model.AccessProfiles;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.WriteStore;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Utils;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Media.ViewModels.StandardAndFocus
{
    [PhilosophySpecific]
    public abstract class MediumViewModel : Common.MediumViewModel
    {
        /// <summary>
        /// Enabled only while SelectedAvailableComponentList holds at least one item; moves those
        /// items into the authorized list.
        /// </summary>
        private readonly SafeRelayCommand makeComponentAuthorizedCommand;
        /// <summary>
        /// Enabled only while SelectedAuthorizedComponentList holds at least one item; moves those
        /// items back into the available list.
        /// </summary>
        private readonly SafeRelayCommand makeComponentAvailableCommand;
        /// <summary>
        /// Each item sits in either the authorized or the available list, and the move methods keep
        /// it that way by removing from one list before adding to the other.
        /// </summary>
        private BindingList<ElectronicComponentItem> authorizedComponentList;
        private BindingList<ElectronicComponentItem> availableComponentList;
        /// <summary>
        /// The two selected lists hold the grid selections; the command predicates and the move
        /// loops read them.
        /// </summary>
        private BindingList<ElectronicComponentItem> selectedAuthorizedComponentList;
        private BindingList<ElectronicComponentItem> selectedAvailableComponentList;
        /// <summary>
        /// The default pair (key 0, null name) means that no medium time profile is chosen; the
        /// name getter and MediumTimeProfileId both test for it.
        /// </summary>
        private KeyValuePair<int, string> currentMediumTimeProfile;

        protected IMediaManagerStandardAndFocus MediaManagerStandardAndFocus { get; private set; }
        protected IComponentsManagerStandardAndFocus ComponentsManagerStandardAndFocus { get; private set; }
        protected bool IsMechanicalMedium => Entity is MechanicalMedium;
        protected AccessProfile CurrentAccessProfile { get; set; }
        /// <summary>
        /// Standard and Focus media always show the localized not-available text here.
        /// </summary>
        public string AutoUpdateDistanceStandardAndFocus => CommonStrings.NotAvailable;
        
        /// <summary>
        /// Has Vinet SW activated.
        /// </summary>
        public virtual bool HasVnt
        {
            // Read straight from the locking plan's Vinet flag.
            get
            {
                return Entity.Lockingplan.Vinet;
            }
            // Assignments are ignored, so the value always follows the locking plan.
            protected set
            {
            }
        }

        public bool IsCollectBatteryStatusGridEnabled
        {
            get
            {
                // Needs all four conditions: an electronic medium that is not Lost, rules that
                // support battery readout, and Vinet enabled on the locking plan.
                return IsElectronicMedium
                    && ManagementStatusId != Data.Model.Media.MediaManagementStatus.Lost
                    && MediaBusinessLogic.StandardAndFocusRules(Entity as ElectronicMediumBase).EventsSupport.HasFlag(EventsSupport.BatteryWarning)
                    && Entity.Lockingplan.Vinet;
            }
        }

        /// <summary>
        /// Unlike the battery and events grids, this one stays enabled for a Lost medium and
        /// depends only on network function support and Vinet.
        /// </summary>
        public bool IsValidationGridEnabled
        {
            get
            {
                return IsElectronicMedium
                          && MediaBusinessLogic.StandardAndFocusRules(Entity as ElectronicMediumBase).IsNetFunctionSupported
                          && Entity.Lockingplan.Vinet;
            }
        }

        public bool IsCollectEventsGridEnabled
        {
            get
            {
                return IsElectronicMedium
                    && ManagementStatusId != Data.Model.Media.MediaManagementStatus.Lost
                    && MediaBusinessLogic.StandardAndFocusRules(Entity as ElectronicMediumBase).EventsSupport.HasFlag(EventsSupport.Transaction)
                    && Entity.Lockingplan.Vinet;
            }
        }

        /// <summary>
        /// Needs no Vinet, only an electronic medium that is not Lost and rules that support
        /// communication.
        /// </summary>
        public bool IsCommunicationSupported
        {
            get
            {
                return IsElectronicMedium
                    && ManagementStatusId != Data.Model.Media.MediaManagementStatus.Lost
                    && MediaBusinessLogic.StandardAndFocusRules(Entity as ElectronicMediumBase).IsCommunicationSupported;
            }
        }

        /// <summary>
        /// Also used by ValidateMediumTimeProfile's rule check, but that check reads the rules
        /// directly and does not consider the Lost status.
        /// </summary>
        public bool IsMediumTimeProfileAllowed
        {
            get
            {
                return IsElectronicMedium
                    && ManagementStatusId != Data.Model.Media.MediaManagementStatus.Lost
                    && MediaBusinessLogic.StandardAndFocusRules(Entity as ElectronicMediumBase).IsTimeProfileSupported;
            }
        }

        public bool IsStartEndDateAllowed
        {
            get
            {
                return IsElectronicMedium
                    && ManagementStatusId != Data.Model.Media.MediaManagementStatus.Lost
                    && MediaBusinessLogic.StandardAndFocusRules(Entity as ElectronicMediumBase).IsStartEndDateSupported;
            }
        }

        /// <summary>
        /// Exposes only the name; the matching id lives in the same pair and is returned by
        /// MediumTimeProfileId.
        /// </summary>
        public override string CurrentMediumTimeProfileName
        {
            get => currentMediumTimeProfile.Value;
            set
            {
                // Null or empty clears the choice and removes the time profile from the access
                // profile.
                if (string.IsNullOrEmpty(value))
                {
                    currentMediumTimeProfile = default(KeyValuePair<int, string>);
                    SetMediumTimeProfileOfCurrentAccessProfile(null);
                }
                else
                {
                    // Matches case-insensitively by lowering both sides, so "office" selects a
                    // profile named "Office"; if several names match, the first one wins.
                    KeyValuePair<int, string> newMediumTimeProfile =
                        MediaManagerStandardAndFocus.GetTimeProfileIdsAndNames().Where(g => g.Value.ToLower() == value.ToLower()).FirstOrDefault();

                    // FirstOrDefault returns the default pair when nothing matches. In that case
                    // the user is told and the setter returns before raising a change, so the
                    // previous profile stays and the access profile is not touched.
                    if (newMediumTimeProfile.Equals(default(KeyValuePair<int, string>)))
                    {
                        UiServices.MessageBoxService.ShowMessage(string.Format("Medium Time Profile: Value {0} does not exist!", value));
                        return;
                    }
                    else
                    {
                        currentMediumTimeProfile = newMediumTimeProfile;
                        SetMediumTimeProfileOfCurrentAccessProfile(currentMediumTimeProfile.Key);
                    }
                }

                // Reached on both the clear and the match paths, so bound views refresh after
                // every change that is accepted.
                RaisePropertyChanged(() => CurrentMediumTimeProfileName);
            }
        }

        public ICommand MakeComponentAuthorizedCommand => makeComponentAuthorizedCommand;

        public ICommand MakeComponentAvailableCommand => makeComponentAvailableCommand;

        public BindingList<ElectronicComponentItem> AuthorizedComponentList
        {
            get => authorizedComponentList;
            set => Set(() => AuthorizedComponentList, ref authorizedComponentList, value);
        }

        public BindingList<ElectronicComponentItem> AvailableComponentList
        {
            get => availableComponentList;
            set => Set(() => AvailableComponentList, ref availableComponentList, value);
        }

        public BindingList<ElectronicComponentItem> SelectedAuthorizedComponentList
        {
            get => selectedAuthorizedComponentList;
            set => Set(() => SelectedAuthorizedComponentList, ref selectedAuthorizedComponentList, value);
        }

        public BindingList<ElectronicComponentItem> SelectedAvailableComponentList
        {
            get => selectedAvailableComponentList;
            set => Set(() => SelectedAvailableComponentList, ref selectedAvailableComponentList, value);
        }

        /// <summary>
        /// The base constructor runs before these checks, so it receives the arguments even when
        /// one of them is null. Only the arguments tested below are rejected here.
        /// </summary>
        protected MediumViewModel(IMediaManagerStandardAndFocus mediaManagerStandardAndFocus,
                                  IComponentsManagerStandardAndFocus componentsManagerStandardAndFocus,
                                  IPeopleManager peopleManager,
                                  IJobManager jobManager,
                                  IChangeHandlerManager changeHandlerManager,
                                  IUnitOfWorkService unitOfWork,
                                  IUiServicesFacade uiServices,
                                  Presentation.Common.ViewModels.IDatesValidator datesValidator,
                                  ICommandBus commandBus,
                                  ICurrentUserManager currentUserManager,
                                  ILogger logger,
                                  IMediaBusinessLogic mediaBusinessLogic,
                                  ViewModelParameters viewModelParameters = null)
            : base(mediaManagerStandardAndFocus, componentsManagerStandardAndFocus, peopleManager, jobManager, changeHandlerManager, unitOfWork, uiServices, datesValidator, commandBus, currentUserManager, logger, mediaBusinessLogic, viewModelParameters)
        {
            if (mediaManagerStandardAndFocus is null)
            {
                throw new ArgumentNullException(nameof(mediaManagerStandardAndFocus));
            }

            if (componentsManagerStandardAndFocus is null)
            {
                throw new ArgumentNullException(nameof(componentsManagerStandardAndFocus));
            }

            if (jobManager is null)
            {
                throw new ArgumentNullException(nameof(jobManager));
            }

            if (changeHandlerManager is null)
            {
                throw new ArgumentNullException(nameof(changeHandlerManager));
            }

            if (datesValidator is null)
            {
                throw new ArgumentNullException(nameof(datesValidator));
            }

            if (logger is null)
            {
                throw new ArgumentNullException(nameof(logger));
            }

            MediaManagerStandardAndFocus = mediaManagerStandardAndFocus;
            ComponentsManagerStandardAndFocus = componentsManagerStandardAndFocus;
            // All four lists start empty rather than null, so the command predicates can read
            // Count before anything is loaded.
            selectedAvailableComponentList = new BindingList<ElectronicComponentItem>();
            selectedAuthorizedComponentList = new BindingList<ElectronicComponentItem>();
            availableComponentList = new BindingList<ElectronicComponentItem>();
            authorizedComponentList = new BindingList<ElectronicComponentItem>();
            // The canExecute lambdas read the properties, so a list assigned later through its
            // setter is the one they test.
            makeComponentAuthorizedCommand = new SafeRelayCommand(MakeComponentAuthorized,
                                                                  () => SelectedAvailableComponentList.Count > 0);
            makeComponentAvailableCommand = new SafeRelayCommand(MakeComponentAvailable,
                                                                 () => SelectedAuthorizedComponentList.Count > 0);
        }

        /// <summary>
        /// Reloads the medium's access profile on every call and replaces CurrentAccessProfile with
        /// it. If the medium has none, only the view model's own pair changes.
        /// </summary>
        private void SetMediumTimeProfileOfCurrentAccessProfile(int? mediumTimeProfileId)
        {
            CurrentAccessProfile = MediaManagerStandardAndFocus.GetMediumAccessProfileWithStandardAndFocusDetails(Entity.Id);

            if (CurrentAccessProfile is not null)
            {
                // Called before the assignment below, so the job handler sees the access profile
                // while it still holds the previous id.
                JobTriggeringHandler.SetJobValueModification(CurrentAccessProfile, ap => ap.MediumTimeProfileId, mediumTimeProfileId);
                CurrentAccessProfile.MediumTimeProfileId = mediumTimeProfileId;
            }
        }

        /// <summary>
        /// Moves every selected available item into the authorized list, then clears the selection.
        /// Clearing it also disables this command through its predicate.
        /// </summary>
        private void MakeComponentAuthorized()
        {
            // Defers list-change notifications on both lists until the block ends, so bound grids
            // refresh once rather than once per moved item.
            using (new BindingListEventsPostponer<ElectronicComponentItem>(new[]
                                                                           {
                                                                               availableComponentList,
                                                                               authorizedComponentList
                                                                           }))
            {
                // Loops over a copy, so the loop is unaffected if the selection list changes while
                // items are being removed.
                foreach (ElectronicComponentItem vm in SelectedAvailableComponentList.ToList())
                {
                    AvailableComponentList.Remove(vm);
                    AuthorizedComponentList.Add(vm);
                }
            }
            SelectedAvailableComponentList.Clear();
            // Minus one leaves the available grid with no focused row after the move.
            AvailableComponentListFocusedRowHandle = -1;
        }

        /// <summary>
        /// Mirror of MakeComponentAuthorized: moves the selected authorized items back to the
        /// available list and clears that selection.
        /// </summary>
        private void MakeComponentAvailable()
        {
            using (new BindingListEventsPostponer<ElectronicComponentItem>(new[]
                                                                           {
                                                                               availableComponentList,
                                                                               authorizedComponentList 
                                                                           }))
            {
                foreach (ElectronicComponentItem vm in SelectedAuthorizedComponentList.ToList())
                {
                    AuthorizedComponentList.Remove(vm);
                    AvailableComponentList.Add(vm);
                }
            }
            SelectedAuthorizedComponentList.Clear();
            // Minus one leaves the authorized grid with no focused row after the move.
            AuthorizedComponentListFocusedRowHandle = -1;
        }

        /// <summary>
        /// First removes any earlier message for the property, then checks it again. A profile name
        /// that the medium's rules do not support gets an error and is cleared.
        /// </summary>
        private void ValidateMediumTimeProfile()
        {
            DeleteValidationMessages(PropertyHelper.GetPropertyName<MediumViewModel, string>(mvm => mvm.CurrentMediumTimeProfileName));

            if (CurrentMediumTimeProfileName != null
                &&
                !MediaBusinessLogic.StandardAndFocusRules(Entity as ElectronicMediumBase).IsTimeProfileSupported)
            {
                AppendValidationMessage(PropertyHelper.GetPropertyName<MediumViewModel, string>(mvm => mvm.CurrentMediumTimeProfileName), ErrorMessages.CannotAssignMediumTimeProfile);
                // Goes through the name setter's empty branch, which also sets the access
                // profile's MediumTimeProfileId to null through the job handler.
                CurrentMediumTimeProfileName = null;

                RaisePropertyChanged(() => CurrentMediumTimeProfileName);
            }
            else
            {
                DeleteValidationMessages(PropertyHelper.GetPropertyName<MediumViewModel, string>(mvm => mvm.CurrentMediumTimeProfileName));
                RaisePropertyChanged(() => CurrentMediumTimeProfileName);
            }
        }

        /// <summary>
        /// A null flag counts as false through GetValueOrDefault, so only an explicit true is
        /// checked against the grid switch.
        /// </summary>
        private void ValidateCollectBatteryStatus()
        {
            DeleteValidationMessages(PropertyHelper.GetPropertyName<MediumViewModel, bool?>(mvm => mvm.DoesCollectBatteryStatus));

            if (DoesCollectBatteryStatus.GetValueOrDefault()
                &&
                !IsCollectBatteryStatusGridEnabled)
            {
                AppendValidationMessage(PropertyHelper.GetPropertyName<MediumViewModel, bool?>(mvm => mvm.DoesCollectBatteryStatus), ErrorMessages.CollectBatteryStatusIsNotAllowed);
                // Resetting to null rather than false leaves the setting unset once the error is
                // reported.
                DoesCollectBatteryStatus = null;

                RaisePropertyChanged(() => DoesCollectBatteryStatus);
            }
            else
            {
                DeleteValidationMessages(PropertyHelper.GetPropertyName<MediumViewModel, bool?>(mvm => mvm.DoesCollectBatteryStatus));
                RaisePropertyChanged(() => DoesCollectBatteryStatus);
            }
        }

        /// <summary>
        /// Follows the same pattern as the battery check, using the events grid switch.
        /// </summary>
        private void ValidateCollectEvents()
        {
            DeleteValidationMessages(PropertyHelper.GetPropertyName<MediumViewModel, bool?>(mvm => mvm.DoesCollectEvents));

            if (DoesCollectEvents.GetValueOrDefault()
                &&
                !IsCollectEventsGridEnabled)
            {
                AppendValidationMessage(PropertyHelper.GetPropertyName<MediumViewModel, bool?>(mvm => mvm.DoesCollectEvents), ErrorMessages.CollectEventsIsNotAllowed);
                DoesCollectEvents = null;

                RaisePropertyChanged(() => DoesCollectEvents);
            }
            else
            {
                DeleteValidationMessages(PropertyHelper.GetPropertyName<MediumViewModel, bool?>(mvm => mvm.DoesCollectEvents));
                RaisePropertyChanged(() => DoesCollectEvents);
            }
        }

        /// <summary>
        /// An error is added when a start date is set or its active flag is true but the rules do
        /// not support start and end dates. The value itself is kept, unlike in the OnValidate
        /// checks.
        /// </summary>
        private void ValidateStartDate()
        {
            if (StartDate.HasValue
                ||
                StartDateActive.GetValueOrDefault())
            {
                if (!MediaBusinessLogic.StandardAndFocusRules(Entity as ElectronicMediumBase).IsStartEndDateSupported)
                {
                    AppendValidationMessage(PropertyHelper.GetPropertyName<MediumViewModel, DateTime?>(mvm => mvm.StartDate), ErrorMessages.StartDateIsNotAllowed);
                }
            }
        }

        /// <summary>
        /// Same rule as ValidateStartDate, applied to the end date and its active flag.
        /// </summary>
        private void ValidateEndDate()
        {
            if (EndDate.HasValue
                ||
                EndDateActive.GetValueOrDefault())
            {
                if (!MediaBusinessLogic.StandardAndFocusRules(Entity as ElectronicMediumBase).IsStartEndDateSupported)
                {
                    AppendValidationMessage(PropertyHelper.GetPropertyName<MediumViewModel, DateTime?>(mvm => mvm.EndDate), ErrorMessages.EndDateIsNotAllowed);
                }
            }
        }

        /// <summary>
        /// Derived from the chosen pair. For example, the pair (5, "Office") gives 5 and the
        /// default pair gives null. Assignments are ignored.
        /// </summary>
        public override int? MediumTimeProfileId
        {
            get
            {
                if (!currentMediumTimeProfile.Equals(default(KeyValuePair<int, string>)))
                {
                    return currentMediumTimeProfile.Key;
                }
                else
                {
                    return null;
                }
            }
            set
            {
            }
        }

        /// <summary>
        /// The base checks run first, then the date checks, which only append messages.
        /// </summary>
        protected override void ValidateSpecific()
        {
            base.ValidateSpecific();

            ValidateStartDate();
            ValidateEndDate();
        }

        /// <summary>
        /// Reads CurrentAccessProfile, so it has an effect only after that property is set. It also
        /// reads the MediumTimeProfile navigation for the name, so that must be loaded when an id
        /// is present. With no id the current choice is left as it is.
        /// </summary>
        protected void InitializeMediumTimeProfile()
        {
            if (CurrentAccessProfile?.MediumTimeProfileId != null)
            {
                currentMediumTimeProfile = new KeyValuePair<int, string>(CurrentAccessProfile.MediumTimeProfileId.Value, CurrentAccessProfile.MediumTimeProfile.Name);

                RaisePropertyChanged(() => CurrentMediumTimeProfileName);
            }
        }

        /// <summary>
        /// After the base reset for the new id, details are loaded again through LoadDetailsAsync.
        /// </summary>
        protected override void ResetAdditionalEntities(int id)
        {
            base.ResetAdditionalEntities(id);

            LoadDetailsAsync();
        }

        /// <summary>
        /// The time profile is checked before the battery and events checks, each of which may
        /// append a message and reset its own value.
        /// </summary>
        protected override void OnValidate()
        {
            base.OnValidate();

            ValidateMediumTimeProfile();
            ValidateCollectBatteryStatus();
            ValidateCollectEvents();
        }
    }
}
