/*
 * Loads and edits Focus media of one locking plan in bulk. ExecuteLoadData first reads whether the
 * plan contains a VNT, then the medium time profiles and all media. It then loads allowed
 * components across the range of the media's codes, builds the component lists and wraps every
 * medium in an item view model whose rules are picked by its key type. Two switch properties gate
 * mass-edit values: switching one off removes the pending value and re-notifies its value
 * property. CreateRequest packages the modifications as a Focus-specific request.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.MediaBusinessLogic;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.ReadStore.Media.MassEdit;
using ObroRio.EasyAccess.Data.ReadStore.Media.MassEdit.Focus;
using ObroRio.EasyAccess.Data.ReadStore.Media.Models;
using ObroRio.EasyAccess.Data.WriteStore;
using ObroRio.EasyAccess.Data.WriteStore.Media.MassEdit;
using ObroRio.EasyAccess.Data.WriteStore.Media.MassEdit.Focus;
using ObroRio.EasyAccess.Data.WriteStore.Modifications;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Presentation.Media.MassEdit.ViewModels.Common;
using ObroRio.EasyAccess.Presentation.Media.MassEdit.Validation;
using GalaSoft.MvvmLight.Messaging;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Media.MassEdit.ViewModels.Focus
{
    [PhilosophySpecific(Philosophy.Focus)]
    public class FocusMediaMassEditViewModel : StandardAndFocusMediaMassEditViewModel<FocusMediumItemViewModel>
    {
        private readonly IFocusMediaMassEditQuery massEditQuery;
        private readonly IMediaBusinessLogic mediaBusinessLogic;
        private readonly IFocusMediumValidator mediumValidator;
        private bool collectBatteryStatusMassEditEnabled;
        private bool autoUpdateEndDateMassEdit;
        /// <summary>
        /// Written only by ExecuteLoadData, so it reads false until data has been loaded.
        /// </summary>
        private bool existsVntInLockingPlan;

        public FocusMediaMassEditViewModel(
            IFocusMediaMassEditQuery massEditQuery,
            IMediaBusinessLogic mediaBusinessLogic,
            IFocusMediumValidator mediumValidator,
            ICurrentUserManager currentUserManager,
            IMediaManager mediaManager,
            ICommandBus commandBus,
            IUiServicesFacade uiServicesFacade,
            IInfoBarService infoBarService,
            IMessenger messenger,
            IPreventExitService preventExitService,
            ILogger logger)
            : base(currentUserManager, mediaManager, commandBus, uiServicesFacade, infoBarService, messenger, preventExitService, logger)
        {
            this.massEditQuery = massEditQuery;
            this.mediaBusinessLogic = mediaBusinessLogic;
            this.mediumValidator = mediumValidator;
        }

        /// <summary>
        /// True only for a SeaNet locking plan that also contains a VNT; both conditions must hold.
        /// </summary>
        public bool IsEditEventsAllowed => IsSeaNetLockingPlan && existsVntInLockingPlan;

        public bool CollectBatteryStatusMassEditEnabled
        {
            get { return collectBatteryStatusMassEditEnabled; }
            set
            {
                collectBatteryStatusMassEditEnabled = value;
                RaisePropertyChanged(() => CollectBatteryStatusMassEditEnabled);
                // Only turning the switch off clears the pending battery value; turning it on
                // leaves the value untouched until CollectBatteryStatus is set. The extra
                // notification lets bindings re-read the now removed value.
                if (!value)
                {
                    RemoveMassEditValue<bool>(m => m.DoesCollectBatteryStatus);
                    RaisePropertyChanged(() => CollectBatteryStatus);
                }
            }
        }

        public bool? CollectBatteryStatus
        {
            get { return (bool?)GetMassEditValue<bool>(m => m.DoesCollectBatteryStatus); }
            set
            {
                // A null from the binding is ignored, so the pending value can only be cleared
                // through CollectBatteryStatusMassEditEnabled.
                if (value == null)
                    return;

                SetMassEditValue<bool>(m => m.DoesCollectBatteryStatus, value.Value);
            }
        }

        /// <summary>
        /// Gibt an, ob das Bearbeiten der Automatischen Enddatumsverlängerung erlaubt ist.
        /// </summary>
        public bool IsEditAutoUpdateEndDateAllowed => IsSeaNetLockingPlan;

        public bool AutoUpdateEndDateMassEdit
        {
            get { return autoUpdateEndDateMassEdit; }
            set
            {
                autoUpdateEndDateMassEdit = value;
                RaisePropertyChanged(() => AutoUpdateEndDateMassEdit);
                if (!value)
                {
                    RemoveMassEditValue<bool>(m => m.AutoUpdateEndDateActive);
                    RaisePropertyChanged(() => AutoUpdateEndDateActive);
                }
            }
        }

        public bool? AutoUpdateEndDateActive
        {
            get { return (bool?)GetMassEditValue<bool>(m => m.AutoUpdateEndDateActive); }
            // Unlike CollectBatteryStatus, the nullable value is passed on as it is, null
            // included.
            set { SetMassEditValue<bool>(m => m.AutoUpdateEndDateActive, value); }
        }

        protected override void ExecuteLoadData()
        {
            // The steps run in a fixed order: the media must be loaded before the allowed
            // components, because the smallest and largest medium codes bound the component query.
            SetProgress(5);
            existsVntInLockingPlan = massEditQuery.ExistsVntInLockingPlan(LockingPlanId);
            SetProgress(10);
            MediumTimeProfiles = new ObservableCollection<MediumTimeProfileItem>(massEditQuery.GetMediumTimeProfiles(LockingPlanId));
            SetProgress(20);
            FocusMedium[] allMedia = massEditQuery.GetAllMedia(LockingPlanId).ToArray();
            SetProgress(30);
            // Allowed components are loaded in chunks of 1000 over the medium code range; a plan
            // without keys falls back to the default code for both range bounds.
            var allowedComponents = ProgressedLoader.LoadAllowedComponents(
                massEditQuery,
                LockingPlanId,
                allMedia.Select(m => m.MediumCode).DefaultIfEmpty().Min(),
                allMedia.Select(m => m.MediumCode).DefaultIfEmpty().Max(),
                1000,
                30,
                70,
                BusyService);

            // Components with the Online or Remote software configuration are left out of every
            // list built below.
            AllComponents = massEditQuery
                .GetAllComponents(LockingPlanId)
                .Where(c => c.SwConfigId != Data.Model.Components.SoftwareConfiguration.Online && c.SwConfigId != Data.Model.Components.SoftwareConfiguration.Remote)
                .Select(c => new ElectronicComponentItemViewModel(c))
                .ToArray();
            SetProgress(80);

            // Each list gets its own copy from ToList, so adding or removing entries in one does
            // not change the other, though both hold the same item instances.
            AvailableComponentsToAllow = new BindingList<ElectronicComponentItemViewModel>(AllComponents.ToList());
            AvailableComponentsToDisallow = new BindingList<ElectronicComponentItemViewModel>(AllComponents.ToList());
            SetProgress(90);
            
            ItemsNotToEdit = new BindingList<FocusMediumItemViewModel>(allMedia.Select(m =>
            {
                // Business rules are chosen per medium by its key type, so media in one plan can
                // get different rules.
                var businessRules = mediaBusinessLogic.StandardAndFocusRules(m.KeyTypeId);
                var vm = new FocusMediumItemViewModel(businessRules, mediumValidator, Logger);
                // The pairs are scanned for this medium's id; when the match carries no value, an
                // empty array is used, so SetEntity always receives an array.
                var allowedComponentIds = allowedComponents.FirstOrDefault(x => x.Key == m.Id).Value ?? new int[0];
                vm.SetEntity(m, allowedComponentIds);
                return vm;
            })
                .ToList());
            SetProgress(99);
        }


        /// <summary>
        /// Wraps the given modifications in a Focus-specific request for the plan and user.
        /// </summary>
        protected override MediumMassEditRequest CreateRequest(int lockingplanId, string username, IEnumerable<IEntityModificationsPackage> modifiedEntities)
        {
            return new FocusMediumMassEditRequest(lockingplanId, username, modifiedEntities);
        }
    }
}
