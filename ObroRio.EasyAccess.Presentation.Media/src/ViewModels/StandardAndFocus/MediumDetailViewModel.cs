/*
 * Detail view for a single Standard or Focus medium. Its capability flags use a shared guard: the
 * medium must be electronic and not Destroyed or Lost. Each flag then asks
 * MediaBusinessLogic.StandardAndFocusRules for one rule. Time profile names are loaded once during
 * construction. After a save on a SeaNet locking plan, a VntSynchronizeMediumRequest is broadcast.
 * Live jobs are blocked while any Vnt device exists.
 */
using System.Collections.ObjectModel;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.SeaNet;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Common.Services.MediaBusinessLogic;
using ObroRio.EasyAccess.Communication.ProgrammingDevice;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.SeaNet.Messaging;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Presentation.Media.ViewModels.Common;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Media.ViewModels.StandardAndFocus
{
    [PhilosophySpecific]
    public abstract class MediumDetailViewModel : Common.MediumDetailViewModel
    {
        private readonly IVntManager vntManager;

        /// <summary>
        /// Filled by InitMediumTimeProfiles in the constructor and holds profile names only, with
        /// no ids.
        /// </summary>
        public ObservableCollection<string> MediumTimeProfiles { get; private set; }

        /// <summary>
        /// Each capability below requires an electronic medium that is neither Destroyed nor
        /// Lost, plus the matching Standard/Focus business rule.
        /// </summary>
        public override bool IsCommunicationSupported
        {
            // The && chain stops before StandardAndFocusRules is called when the medium is not
            // electronic or is Destroyed or Lost. Only this flag reads its rule through an
            // IMediumBusinessRules cast.
            get { return EntityViewModel.IsElectronicMedium && EntityViewModel.ManagementStatusId != Data.Model.Media.MediaManagementStatus.Destroyed && EntityViewModel.ManagementStatusId != Data.Model.Media.MediaManagementStatus.Lost && ((IMediumBusinessRules)MediaBusinessLogic.StandardAndFocusRules(EntityViewModel.Entity as ElectronicMediumBase)).IsCommunicationSupported; }
        }

        public override bool IsValiditySupported
        {
            // Validity, validation and events all use the same guards and the same
            // IsNetFunctionSupported rule, so these three flags give the same answer for the same
            // medium state.
            get { return EntityViewModel.IsElectronicMedium && EntityViewModel.ManagementStatusId != Data.Model.Media.MediaManagementStatus.Destroyed && EntityViewModel.ManagementStatusId != Data.Model.Media.MediaManagementStatus.Lost && MediaBusinessLogic.StandardAndFocusRules(EntityViewModel.Entity as ElectronicMediumBase).IsNetFunctionSupported; }
        }

        public override bool IsValidationSupported
        {
            get { return EntityViewModel.IsElectronicMedium && EntityViewModel.ManagementStatusId != Data.Model.Media.MediaManagementStatus.Destroyed && EntityViewModel.ManagementStatusId != Data.Model.Media.MediaManagementStatus.Lost && MediaBusinessLogic.StandardAndFocusRules(EntityViewModel.Entity as ElectronicMediumBase).IsNetFunctionSupported; }
        }

        public override bool AreEventsSupported
        {
            get { return EntityViewModel.IsElectronicMedium && EntityViewModel.ManagementStatusId != Data.Model.Media.MediaManagementStatus.Destroyed && EntityViewModel.ManagementStatusId != Data.Model.Media.MediaManagementStatus.Lost && MediaBusinessLogic.StandardAndFocusRules(EntityViewModel.Entity as ElectronicMediumBase).IsNetFunctionSupported; }
        }

        public bool IsMediumTimeProfileEditEnabled
        {
            // Needs both general edit permission and the medium's own allowance; the direct cast
            // throws InvalidCastException if EntityViewModel is not a MediumViewModel.
            get { return IsEditEnabled && ((MediumViewModel)EntityViewModel).IsMediumTimeProfileAllowed; }
        }

        public bool IsStartEndDateEnabled
        {
            // Same pattern as time-profile editing: edit permission plus the medium's
            // IsStartEndDateAllowed.
            get { return IsEditEnabled && ((MediumViewModel)EntityViewModel).IsStartEndDateAllowed; }
        }

        public bool IsScListeSupported
        {
            // Uses the same Destroyed and Lost guards as the capability flags, combined with the
            // IsScListeSupported rule.
            get { return EntityViewModel.IsElectronicMedium && EntityViewModel.ManagementStatusId != Data.Model.Media.MediaManagementStatus.Destroyed && EntityViewModel.ManagementStatusId != Data.Model.Media.MediaManagementStatus.Lost && MediaBusinessLogic.StandardAndFocusRules(EntityViewModel.Entity as ElectronicMediumBase).IsScListeSupported; }
        }

        protected MediumDetailViewModel(ILogger logger, IMediaManager mediaManager, IVntManager vntManager, 
            ICurrentUserManager currentUserManager, IInfoBarService infobarService, IMediaBusinessLogic mediaBusinessLogic,IPelriRel deviceManager, IUiServicesFacade uiServices)
            : base(logger, mediaManager, currentUserManager, infobarService, mediaBusinessLogic,deviceManager, uiServices)
        {
            this.vntManager = vntManager;          
            // Called during construction, so the profile list already exists before any binding
            // reads MediumTimeProfiles.
            InitMediumTimeProfiles();
        }

        private void InitMediumTimeProfiles()
        {
            var medTimeProfiles = MediaManager.GetTimeProfileIdsAndNames(false);
            // Only the Values are copied, in the collection's enumeration order; the ids are
            // dropped.
            MediumTimeProfiles = new ObservableCollection<string>(medTimeProfiles.Values);
        }

        protected override void SendCloseMessageOnSave()
        {      
            // The base save-and-close runs first. The synchronize request, carrying this medium's
            // Id, is sent only when the current locking plan is SeaNet.
            base.SendCloseMessageOnSave();

            if (CurrentUserManager.IsCurrentLockingPlanSeaNet())
            {
                var vntRequest = new VntSynchronizeMediumRequest(EntityViewModel.Id);
                MessengerInstance.Send(vntRequest);
            }
        }
        protected override bool CanExecuteLiveJob()
        {
            // Even if the base allows a live job, it is refused whenever any Vnt device exists.
            return base.CanExecuteLiveJob() && !vntManager.ExistsAnyVntDevice();
        }
    }
}
