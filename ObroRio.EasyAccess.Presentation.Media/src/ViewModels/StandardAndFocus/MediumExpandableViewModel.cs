/*
 * Provides the Standard and Focus variant of the expandable medium view model. It adds the
 * variant's media and components managers on top of the common base. Its enable flags come from
 * the business-logic rules for the current entity and are used when validating values the medium
 * cannot support. Expanding details copies the medium's own time profile into the view-model
 * fields. Resetting entities reloads the details. Validation runs the base checks first, then the
 * time profile, battery status and event checks in that order.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using GalaSoft.MvvmLight;
using DevExpress.Xpf.Grid;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.AccessRights;
using ObroRio.EasyAccess.Common.Services.Changes;
using ObroRio.EasyAccess.Common.Services.MediaBusinessLogic;
using ObroRio.EasyAccess.Data.Model.AccessProfiles;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using Utility.Logging;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Data.DataLayer;
using ObroRio.EasyAccess.Presentation.Media.ViewModels.Common;

namespace ObroRio.EasyAccess.Presentation.Media.ViewModels.StandardAndFocus
{
    /// <summary>
    /// The attribute ties this view model to the Standard and Focus philosophies only.
    /// </summary>
    [PhilosophySpecific(Philosophy.Standard, Philosophy.Focus)]
    public abstract class MediumExpandableViewModel : Common.MediumExpandableViewModel
    {
        #region Properties

        /// <summary>
        /// Set once in the constructor after its null check, so derived classes can use it without
        /// checking again.
        /// </summary>
        protected IMediaManagerStandardAndFocus MediaManagerStandardAndFocus { get; private set; }
        protected IComponentsManagerStandardAndFocus ComponentsManagerStandardAndFocus { get; private set; }

        protected bool IsMechanicalMedium
        {
            get
            {
                // Any entity that is not a MechanicalMedium counts as non-mechanical here, and
                // CurrentAccessProfile relies on that.
                return Entity is MechanicalMedium;
            }
        }

        protected AccessProfile CurrentAccessProfile
        {
            // Each read queries the manager again. ExpandDetails reads it twice, so it makes two
            // calls. For a mechanical medium it returns null without any query.
            get { return IsMechanicalMedium ? null : MediaManagerStandardAndFocus.GetMediumAccessProfileWithStandardAndFocusDetails(Entity.Id, false); }
        }

        /// <summary>
        /// The getter reads Vinet straight from the entity's locking plan. The protected setter
        /// discards the value, so assigning HasVnt changes nothing unless a subclass overrides it.
        /// </summary>
        public virtual bool HasVnt { get { return Entity.Lockingplan.Vinet; } protected set { } }
        /// <summary>
        /// All five flags need an electronic medium that is not destroyed and whose rules support
        /// the feature. Battery status and event collection also need Vinet on the locking plan,
        /// even when the rules allow them.
        /// </summary>
        public bool IsCollectBatteryStatusGridEnabled { get { return IsElectronicMedium && ManagementStatusId != Data.Model.Media.MediaManagementStatus.Destroyed && MediaBusinessLogic.StandardAndFocusRules(Entity as ElectronicMediumBase).EventsSupport.HasFlag(EventsSupport.BatteryWarning) && Entity.Lockingplan.Vinet; } }
        public bool IsCollectEventsGridEnabled { get { return IsElectronicMedium && ManagementStatusId != Data.Model.Media.MediaManagementStatus.Destroyed && MediaBusinessLogic.StandardAndFocusRules(Entity as ElectronicMediumBase).EventsSupport.HasFlag(EventsSupport.Transaction) && Entity.Lockingplan.Vinet; } }
        /// <summary>
        /// IsElectronicMedium is tested first, so &amp;&amp; stops before a non-electronic entity,
        /// cast to null by as, reaches StandardAndFocusRules.
        /// </summary>
        public bool IsCommunicationSupported { get { return IsElectronicMedium && ManagementStatusId != Data.Model.Media.MediaManagementStatus.Destroyed && MediaBusinessLogic.StandardAndFocusRules(Entity as ElectronicMediumBase).IsCommunicationSupported; } }
        public bool IsMediumTimeProfileAllowed { get { return IsElectronicMedium && ManagementStatusId != Data.Model.Media.MediaManagementStatus.Destroyed && MediaBusinessLogic.StandardAndFocusRules(Entity as ElectronicMediumBase).IsTimeProfileSupported; } }
        public bool IsStartEndDateAllowed { get { return IsElectronicMedium && ManagementStatusId != Data.Model.Media.MediaManagementStatus.Destroyed && MediaBusinessLogic.StandardAndFocusRules(Entity as ElectronicMediumBase).IsStartEndDateSupported; } }

        #endregion

        protected MediumExpandableViewModel(IMediaManagerStandardAndFocus mediaManagerStandardAndFocus, IComponentsManagerStandardAndFocus componentsManagerStandardAndFocus,
            IAccessRightsManager accessRightsManager, IPeopleManager peopleManager, IJobManager jobManager, IChangeHandlerManager changeHandlerManager, IUnitOfWorkService unitOfWork,
            IUiServicesFacade uiServices, IDatesValidator datesValidator, ILogger logger, IMediaBusinessLogic mediaBusinessLogic, ViewModelParameters viewModelParameters = null)
            : base(
                mediaManagerStandardAndFocus, componentsManagerStandardAndFocus, accessRightsManager, peopleManager, jobManager, changeHandlerManager, unitOfWork,
                uiServices, datesValidator, logger, mediaBusinessLogic, viewModelParameters
            )
        {
            // These checks run after the base constructor has already received the arguments.
            // accessRightsManager, peopleManager, unitOfWork, uiServices and mediaBusinessLogic
            // are not checked here.
            if (mediaManagerStandardAndFocus == null) throw new ArgumentNullException("mediaManagerStandardAndFocus");
            if (componentsManagerStandardAndFocus == null) throw new ArgumentNullException("componentsManagerStandardAndFocus");
            if (jobManager == null) throw new ArgumentNullException("jobManager");
            if (changeHandlerManager == null) throw new ArgumentNullException("changeHandlerManager");
            if (datesValidator == null) throw new ArgumentNullException("datesValidator");
            if (logger == null) throw new ArgumentNullException("logger");

            MediaManagerStandardAndFocus = mediaManagerStandardAndFocus;
            ComponentsManagerStandardAndFocus = componentsManagerStandardAndFocus;
        }


        #region Validations

        private void ValidateMediumTimeProfile()
        {
            // The old message is removed first so that repeated validation never stacks duplicate
            // messages on the property.
            DeleteValidationMessages(PropertyHelper.GetPropertyName<MediumViewModel, string>(mvm => mvm.CurrentMediumTimeProfileName));
            // Only the rule's IsTimeProfileSupported is tested here, not the destroyed status used
            // by IsMediumTimeProfileAllowed. For example, if a name is set and the rules say
            // unsupported, the message is added and the name is cleared to null.
            if (CurrentMediumTimeProfileName != null && !MediaBusinessLogic.StandardAndFocusRules(Entity as ElectronicMediumBase).IsTimeProfileSupported)
            {
                AppendValidationMessage(PropertyHelper.GetPropertyName<MediumViewModel, string>(mvm => mvm.CurrentMediumTimeProfileName), ErrorMessages.CannotAssignMediumTimeProfile);
                CurrentMediumTimeProfileName = null;
                RaisePropertyChanged(() => CurrentMediumTimeProfileName);
            }
            else
            {
                DeleteValidationMessages(PropertyHelper.GetPropertyName<MediumViewModel, string>(mvm => mvm.CurrentMediumTimeProfileName));
                // PropertyChanged is raised in both branches so bound views refresh the value and
                // its validation state.
                RaisePropertyChanged(() => CurrentMediumTimeProfileName);
            }
        }

        private void ValidateCollectBatteryStatus()
        {
            DeleteValidationMessages(PropertyHelper.GetPropertyName<MediumViewModel, bool?>(mvm => mvm.DoesCollectBatteryStatus));
            // The comparison with true lets null and false pass. For example, true on a medium
            // whose locking plan lacks Vinet fails the grid flag, so the message is added and the
            // value is reset to null.
            if (DoesCollectBatteryStatus == true && !IsCollectBatteryStatusGridEnabled )
            {
                AppendValidationMessage(PropertyHelper.GetPropertyName<MediumViewModel, bool?>(mvm => mvm.DoesCollectBatteryStatus), ErrorMessages.CollectBatteryStatusIsNotAllowed);
                DoesCollectBatteryStatus = null;
                RaisePropertyChanged(() => DoesCollectBatteryStatus);
            }
            else
            {
                DeleteValidationMessages(PropertyHelper.GetPropertyName<MediumViewModel, bool?>(mvm => mvm.DoesCollectBatteryStatus));
                RaisePropertyChanged(() => DoesCollectBatteryStatus);
            }
        }

        private void ValidateCollectEvents()
        {
            DeleteValidationMessages(PropertyHelper.GetPropertyName<MediumViewModel, bool?>(mvm => mvm.DoesCollectEvents));
            // Follows the same pattern as the battery check, using the Transaction event rule
            // through IsCollectEventsGridEnabled.
            if (DoesCollectEvents == true && !IsCollectEventsGridEnabled)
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

        #endregion

        public override void ExpandDetails(RowAllowEventArgs args = null, Action doneCallback = null)
        {
            // The base expansion runs first; the lines below then read AccessProfiles and
            // overwrite the time-profile fields.
            base.ExpandDetails(args, doneCallback);

            // This is null for mechanical media, so they never get a time profile copied. First
            // below throws if no item is owned by the medium.
            if (CurrentAccessProfile != null)
            {
                if (CurrentAccessProfile.MediumTimeProfileId.HasValue)
                {
                    // The medium's own profile is the one item of AccessProfiles owned by the
                    // medium, the same profile CurrentAccessProfile returns.
                    var accessProfileItem = AccessProfiles.First(ap => ap.AccessProfile.OwnerTypeId == AccessProfileOwnerType.Medium);
                    CurrentMediumTimeProfileName = accessProfileItem.MediumTimeProfile;
                    // The id comes from the list item's access profile, not from the separately
                    // queried CurrentAccessProfile.
                    MediumTimeProfileId = accessProfileItem.AccessProfile.MediumTimeProfileId;
                }
            }    
        }

        /// <summary>
        /// Empty by default; derived classes may override it.
        /// </summary>
        protected virtual void InitializeComponentList()
        {
        }

        protected override void ResetAdditionalEntities(int id)
        {
            base.ResetAdditionalEntities(id);
            // After the base reset, details load again with a null argument.
            LoadDetailsAsync(null);
        }

        protected override void OnValidate()
        {
            // Base validation runs first. The three checks follow in a fixed order, and each may
            // clear its own property.
            base.OnValidate();
            ValidateMediumTimeProfile();
            ValidateCollectBatteryStatus();
            ValidateCollectEvents();
        }
    }
}
