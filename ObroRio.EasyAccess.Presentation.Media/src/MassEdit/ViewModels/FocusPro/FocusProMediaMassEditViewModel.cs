/*
 * FocusPro mass-edit dialog that loads every medium of the current locking plan as a
 * FocusProMediumItemViewModel and saves through a FocusProMediumMassEditRequest. It exposes
 * toggles and values for the battery-status, end-date auto-update and distance auto-update fields.
 * Each toggle stores only whether its field takes part in the mass edit. The field values are read
 * and written through GetMassEditValue, SetMassEditValue and RemoveMassEditValue. Save, cancel and
 * validation are inherited.
 */
using System.Linq;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.MediaBusinessLogic;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.ReadStore.Media.MassEdit.FocusPro;
using ObroRio.EasyAccess.Data.WriteStore;
using ObroRio.EasyAccess.Data.WriteStore.Media.MassEdit.FocusPro;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Presentation.Media.MassEdit.ViewModels.Common;
using GalaSoft.MvvmLight.Messaging;
using ObroRio.EasyAccess.Presentation.Media.MassEdit.Validation;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Media.MassEdit.ViewModels.FocusPro
{
    /// <summary>
    /// Only registered for the FocusPro philosophy; other philosophies never resolve this view
    /// model.
    /// </summary>
    [PhilosophySpecific(Philosophy.FocusPro)]
    public class FocusProMediaMassEditViewModel : ElectronicMediumMassEditViewModel<FocusProMediumItemViewModel>
    {
        private readonly IFocusProMediaMassEditQuery massEditQuery;
        private readonly IFocusProMediumValidator mediumValidator;
        private readonly IFocusProMediumBusinessRules focusProBusinessRules;
        private readonly ILogger logger;
        /// <summary>
        /// Flags backing the MassEdit toggle properties; they hold no field values themselves.
        /// </summary>
        private bool autoUpdateEndDateMassEdit;
        private bool autoUpdateDistanceMassEdit;
        private bool collectBatteryStatusMassEditEnabled;

        public bool CollectBatteryStatusMassEditEnabled
        {
            get { return collectBatteryStatusMassEditEnabled; }
            // Turning the toggle on seeds the value with false, and turning it off removes the
            // value. Both branches raise CollectBatteryStatus so its binding re-reads.
            set
            {
                collectBatteryStatusMassEditEnabled = value;
                RaisePropertyChanged(() => CollectBatteryStatusMassEditEnabled);
                if (!value)
                {
                    RemoveMassEditValue(m => m.DoesCollectBatteryStatus, true);
                    RaisePropertyChanged(() => CollectBatteryStatus);
                    return;
                }
                SetMassEditValue(m => m.DoesCollectBatteryStatus, false);
                RaisePropertyChanged(() => CollectBatteryStatus);
            }
        }

        public bool? CollectBatteryStatus
        {
            // The cast maps the stored object onto bool?, so a null result stays null.
            get { return (bool?)GetMassEditValue(m => m.DoesCollectBatteryStatus); }
            set
            {
                // A null from the view is ignored; only switching the toggle off removes the
                // value.
                if (!value.HasValue)
                {
                    return;
                }
                SetMassEditValue(m => m.DoesCollectBatteryStatus, value.Value);
            }
        }

        public bool AutoUpdateEndDateMassEdit
        {
            get { return autoUpdateEndDateMassEdit; }
            // Follows the same on/off pattern as CollectBatteryStatusMassEditEnabled, applied to
            // AutoUpdateEndDateActive.
            set
            {
                autoUpdateEndDateMassEdit = value;
                RaisePropertyChanged(() => AutoUpdateEndDateMassEdit);
                if (!value)
                {
                    RemoveMassEditValue(m => m.AutoUpdateEndDateActive, true);
                    RaisePropertyChanged(() => AutoUpdateEndDateActive);
                    return;
                }
                SetMassEditValue(m => m.AutoUpdateEndDateActive, false);
                RaisePropertyChanged(() => AutoUpdateEndDateActive);
            }
        }

        public bool? AutoUpdateEndDateActive
        {
            get { return (bool?)GetMassEditValue(m => m.AutoUpdateEndDateActive); }
            set
            {
                if (!value.HasValue)
                {
                    return;
                }
                SetMassEditValue(m => m.AutoUpdateEndDateActive, value.Value);
            }
        }

        public bool AutoUpdateDistanceMassEdit
        {
            get { return autoUpdateDistanceMassEdit; }
            // Unlike the other toggles, switching this on seeds no value, and neither branch
            // raises a change for AutoUpdateDistance.
            set
            {
                autoUpdateDistanceMassEdit = value;
                RaisePropertyChanged(() => AutoUpdateDistanceMassEdit);
                if (!value)
                {
                    RemoveMassEditValue(m => m.AutoUpdateDistance, true);
                }
            }
        }

        public int? AutoUpdateDistance
        {
            get { return (int?)GetMassEditValue(m => m.AutoUpdateDistance); }
            // Null is forwarded to SetMassEditValue as is, unlike the bool? setters, which drop
            // it.
            set { SetMassEditValue(m => m.AutoUpdateDistance, value); }
        }

        public FocusProMediaMassEditViewModel(
            IFocusProMediaMassEditQuery massEditQuery,
            IMediaBusinessLogic mediaBusinessLogic,
            IFocusProMediumValidator mediumValidator,
            ICurrentUserManager currentUserManager,
            IMediaManager mediaManager,
            ICommandBus commandBus,
            IUiServicesFacade uiServicesFacade,
            IInfoBarService infoBarService,
            IMessenger messenger,
            IPreventExitService preventExitService,
            ILogger logger) :
            base(currentUserManager, mediaManager, commandBus, uiServicesFacade, infoBarService, messenger, preventExitService)
        {
            this.massEditQuery = massEditQuery;
            this.mediumValidator = mediumValidator;
            // One rules instance is taken here and shared by every item view model created in
            // ExecuteLoadData.
            this.focusProBusinessRules = mediaBusinessLogic.FocusProRules();
            this.logger = logger;
        }

        protected override void ExecuteLoadData()
        {
            // LockingPlanId is read from the current user manager at this point. The new
            // BindingList replaces any earlier ItemsNotToEdit as a whole.
            var medias = massEditQuery.GetAllMedia(LockingPlanId);
            ItemsNotToEdit = new System.ComponentModel.BindingList<FocusProMediumItemViewModel>(medias.Select(m =>
            {
                // Each medium gets its own item view model, and SetEntity attaches the medium
                // after construction.
                var focusProMediaMassEditViewModel = new FocusProMediumItemViewModel(focusProBusinessRules, mediumValidator, logger);
                focusProMediaMassEditViewModel.SetEntity(m);
                return focusProMediaMassEditViewModel;
            }).ToList());
        }

        protected override Data.WriteStore.Media.MassEdit.MediumMassEditRequest CreateRequest(int lockingplanId, string username, System.Collections.Generic.IEnumerable<Data.WriteStore.Modifications.IEntityModificationsPackage> modifiedEntities)
        {
            // The base EndEdit calls this only when at least one item is modified.
            return new FocusProMediumMassEditRequest(lockingplanId, username, modifiedEntities);
        }
    }
}
