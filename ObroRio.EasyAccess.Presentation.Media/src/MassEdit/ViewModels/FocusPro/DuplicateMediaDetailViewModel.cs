/*
 * Copies settings from one template FocusPro medium onto other media of a locking plan.
 * OnDataLoading loads all media and the template, sets the template as the entity and puts every
 * other medium into ItemsNotToEdit. OnEndEdit gets the range of medium codes and applies three
 * opt-in groups. Attributes are copied as mass-edit values taken from TemplateMedium. Access
 * profiles and denied components are loaded as per-medium id sets, and each item in ItemsToEdit
 * then computes its own additions and removals against the template's set. Progress is reported
 * between the steps.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.MediaBusinessLogic;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.ReadStore.Media.MassEdit.FocusPro;
using ObroRio.EasyAccess.Data.WriteStore;
using ObroRio.EasyAccess.Data.WriteStore.Media.MassEdit;
using ObroRio.EasyAccess.Data.WriteStore.Media.MassEdit.FocusPro;
using ObroRio.EasyAccess.Data.WriteStore.Modifications;
using ObroRio.EasyAccess.Data.WriteStore.Modifications.Media;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Presentation.Media.MassEdit.ViewModels.Common;
using ObroRio.EasyAccess.Presentation.Media.MassEdit.Validation;
using GalleTec.Utility.Core.Collections;
using GalaSoft.MvvmLight.Messaging;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Media.MassEdit.ViewModels.FocusPro
{
    [PhilosophySpecific(Philosophy.FocusPro)]
    public class DuplicateMediaDetailViewModel : DuplicateMediumViewModel<FocusProMediumItemDuplicationViewModel, FocusProMedium>
    {
        private readonly IFocusProMediaMassEditQuery dataQuery;
        private readonly IMediaBusinessLogic mediaBusinessLogic;
        private readonly IFocusProMediumValidator mediumValidator;
        /// <summary>
        /// Kept here because the base constructor takes no logger; it is handed to each item view
        /// model created in OnDataLoading.
        /// </summary>
        private readonly ILogger logger;

        /// <summary>
        /// The three copy flags start false, so OnEndEdit copies nothing until the user opts in to
        /// a group.
        /// </summary>
        private bool copyAttributes;
        private bool copyAccessProfiles;
        private bool copyDeniedComponents;

        public DuplicateMediaDetailViewModel(
            IFocusProMediaMassEditQuery dataQuery,
            IMediaBusinessLogic mediaBusinessLogic,
            IFocusProMediumValidator mediumValidator,
            ICurrentUserManager currentUserManager,
            ICommandBus commandBus,
            IUiServicesFacade uiServicesFacade,
            IInfoBarService infoBarService,
            IMessenger messenger,
            IPreventExitService preventExitService,
            ILogger logger)
            : base(currentUserManager, commandBus, uiServicesFacade, infoBarService, messenger, preventExitService)
        {
            this.dataQuery = dataQuery;
            this.mediaBusinessLogic = mediaBusinessLogic;
            this.mediumValidator = mediumValidator;
            this.logger = logger;
        }

        public bool CopyAttributes
        {
            get { return copyAttributes; }
            set { Set(() => CopyAttributes, ref copyAttributes, value); }
        }

        public bool CopyAccessProfiles
        {
            get { return copyAccessProfiles; }
            set { Set(() => CopyAccessProfiles, ref copyAccessProfiles, value); }
        }

        public bool CopyDeniedComponents
        {
            get { return copyDeniedComponents; }
            set { Set(() => CopyDeniedComponents, ref copyDeniedComponents, value); }
        }

        protected override MediumMassEditRequest CreateRequest(int lockingplanId, string username,
            IEnumerable<IEntityModificationsPackage> modifiedEntities)
        {
            return new FocusProMediumMassEditRequest(lockingplanId, username, modifiedEntities);
        }

        protected override void OnDataLoading(int templateMediumId)
        {
            IEnumerable<FocusProMedium> allMedia = dataQuery.GetAllMedia(LockingPlanId);

            FocusProMedium dataItemsSource = dataQuery.GetDuplicationTemplateMedium(templateMediumId);
            SetEntity(dataItemsSource);

            // The template is filtered out by id, so it never appears among the media it is copied
            // to; every other medium of the plan starts in ItemsNotToEdit.
            ItemsNotToEdit = new BindingList<FocusProMediumItemDuplicationViewModel>(allMedia.Where(m => m.Id != templateMediumId).Select(m =>
            {
                // Every item gets the same FocusPro rules, whatever its key type.
                var businessRules = mediaBusinessLogic.FocusProRules();
                var vm = new FocusProMediumItemDuplicationViewModel(businessRules, mediumValidator, logger);
                vm.SetEntity(m);
                return vm;
            })
                .ToList());
        }

        protected override void OnEndEdit(int minMediaCode, int maxMediaCode)
        {
            SetProgress(5);

            // Nine attributes are copied from the template as mass-edit values; nullable dates and
            // flags are copied as they are, nulls included.
            if (CopyAttributes)
            {
                SetMassEditValue<bool>(m => m.CommunicationFunctionEnabled, TemplateMedium.CommunicationFunctionEnabled);
                SetMassEditValue<DateTime?>(m => m.StartDate, TemplateMedium.StartDate);
                SetMassEditValue<bool?>(m => m.StartDateActive, TemplateMedium.StartDateActive);
                SetMassEditValue<DateTime?>(m => m.EndDate, TemplateMedium.EndDate);
                SetMassEditValue<bool?>(m => m.EndDateActive, TemplateMedium.EndDateActive);
                SetMassEditValue<bool>(m => m.DoesCollectEvents, TemplateMedium.DoesCollectEvents);
                SetMassEditValue<int?>(m => m.AutoUpdateDistance, TemplateMedium.AutoUpdateDistance);
                SetMassEditValue<bool>(m => m.AutoUpdateEndDateActive, TemplateMedium.AutoUpdateEndDateActive);
                SetMassEditValue<bool>(m => m.DoesCollectBatteryStatus, TemplateMedium.DoesCollectBatteryStatus);
            }

            if (CopyAccessProfiles)
            {
                // The map is keyed by medium id and holds each medium's access profile ids, loaded
                // over the code range passed in.
                Dictionary<int, int[]> allAccessProfiles = ProgressedLoader.LoadAccessProfiles(
                    dataQuery,
                    LockingPlanId,
                    minMediaCode,
                    maxMediaCode,
                    1000,
                    20,
                    50,
                    BusyService);

                // A template with no entry yields null, which is replaced by an empty array below;
                // every target then has only removals, so it loses all its access profiles.
                int[] templateAccessProfileIds = allAccessProfiles.GetValueOrDefault(TemplateMedium.Id);
                foreach (FocusProMediumItemDuplicationViewModel medium in ItemsToEdit)
                {
                    int[] accessProfileIdsToBeModified = allAccessProfiles.GetValueOrDefault(medium.Id);
                    // Each target works out its own difference to the template: with template
                    // profiles {1, 2} and medium profiles {2, 3}, profile 1 is added and profile 3
                    // removed.
                    medium.CreateAccessProfileModifications(
                        accessProfileIdsToBeModified ?? new int[0],
                        templateAccessProfileIds ?? new int[0]);
                }
            }

            if (CopyDeniedComponents)
            {
                // Loaded the same way as the access profiles: keyed by medium id, holding each
                // medium's denied component ids.
                Dictionary<int, int[]> allDeniedComponents = ProgressedLoader.LoadDeniedComponents(
                    dataQuery,
                    LockingPlanId,
                    minMediaCode,
                    maxMediaCode,
                    1000,
                    55,
                    80,
                    BusyService);

                int[] templateDeniedComponentIds = allDeniedComponents.GetValueOrDefault(TemplateMedium.Id);
                foreach (FocusProMediumItemDuplicationViewModel medium in ItemsToEdit)
                {
                    int[] deniedComponentIdsToBeModified = allDeniedComponents.GetValueOrDefault(medium.Id);
                    // Missing entries become empty arrays before the item view model computes the
                    // difference against the template.
                    medium.CreateDeniedComponentModifications(
                        deniedComponentIdsToBeModified ?? new int[0],
                        templateDeniedComponentIds ?? new int[0]);
                }
            }

            SetProgress(85);
        }
    }
}
