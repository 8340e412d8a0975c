/*
 * Focus variant of the expandable medium row: it loads a medium's electronic and mechanical
 * components on demand and reports whether any VNT device exists. The component lists are cached
 * in private fields on first read. ClearDetails sets them to null, so the next binding read
 * queries the media manager again. LoadDetailsAsync does no loading of its own: it clears the
 * cached details and signals begin, then end or failure, with end and failure marshalled to the UI
 * dispatcher. ReloadDetails runs that sequence on a thread-pool task.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.AccessRights;
using ObroRio.EasyAccess.Common.Services.Changes;
using ObroRio.EasyAccess.Common.Services.MediaBusinessLogic;
using ObroRio.EasyAccess.Common.Services.SeaNet;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.WriteStore;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using IMediaManager = ObroRio.EasyAccess.Common.Services.IMediaManager;
using IPeopleManager = ObroRio.EasyAccess.Common.Services.IPeopleManager;

namespace ObroRio.EasyAccess.Presentation.Media.ViewModels.Focus
{
    [PhilosophySpecific(Philosophy.Focus)]
    public class MediumExpandableViewModel : StandardAndFocus.MediumExpandableViewModel
    {
        /// <summary>
        /// Used only by HasVnt to ask whether any VNT device exists.
        /// </summary>
        private readonly IVntManager vntManager;
        /// <summary>
        /// Lazily filled cache behind ElectronicComponentsList; null means the next read reloads
        /// it.
        /// </summary>
        private ICollection<ElectronicComponentItem> electronicComponentsList;
        /// <summary>
        /// Lazily filled cache behind AllowedMechanicalComponents; null means the next read reloads
        /// it.
        /// </summary>
        private ObservableCollection<MechanicalComponentItem> allowedMechanicalComponents;

        public MediumExpandableViewModel(
            IMediaManagerStandardAndFocus mediaManagerStandardAndFocus,
            IComponentsManagerStandardAndFocus componentsManagerStandardAndFocus,
            IAccessRightsManager accessRightsManager,
            IPeopleManager peopleManager,
            IJobManager jobManager,
            IChangeHandlerManager changeHandlerManager,
            IUnitOfWorkService unitOfWork,
            IUiServicesFacade uiServices,
            IDatesValidator datesValidator,
            Utility.Logging.ILogger logger,
            IMediaBusinessLogic mediaBusinessLogic,
            IVntManager vntManager,
            ViewModelParameters viewModelParameters = null)
            : base(mediaManagerStandardAndFocus, componentsManagerStandardAndFocus, accessRightsManager, peopleManager,
                jobManager,
                changeHandlerManager, unitOfWork, uiServices, datesValidator, logger, mediaBusinessLogic,
                viewModelParameters)
        {
            this.vntManager = vntManager;
        }

        /// <summary>
        /// Backing value for HasVnt. The getter overwrites it on every read.
        /// </summary>
        private bool hasVnt;

        public override bool HasVnt
        {
            // Each read calls the job manager and the VNT manager. Only the device flag, the
            // tuple's third item, becomes the result, so the value reflects the current devices
            // rather than this medium's jobs.
            get
            {
                (int totalUnfinishedJobsCount, int totalUnfinishedEvents) = JobManager.GetUnfinishedJobsCountForMedium(Entity.Id);
                var existsAnyVntDevice = vntManager.ExistsAnyVntDevice();
                var tuple = new Tuple<int, int, bool>(totalUnfinishedJobsCount, totalUnfinishedEvents, existsAnyVntDevice);

                hasVnt = tuple.Item3;
                return hasVnt;
            }
            // Raises a change notification only when the value differs. The next read recomputes
            // it from the VNT manager anyway.
            protected set
            {
                if (hasVnt != value)
                {
                    hasVnt = value;
                    RaisePropertyChanged(() => HasVnt);
                }
            }
        }

        public ICollection<ElectronicComponentItem> ElectronicComponentsList
        {
            get
            {
                // Built once from the media manager's (component, extra) pairs and kept until the
                // setter assigns null or a new list.
                if (electronicComponentsList == null)
                {
                    electronicComponentsList = MediaManagerStandardAndFocus
                        .GetElectronicComponentsForMedium(Entity.Id)
                        .Select(elec =>
                        {
                            return new ElectronicComponentItem(elec.Item1, ComponentsManager, elec.Item2);
                        })
                        .ToList();
                }

                return electronicComponentsList;
            }
            // Assigning null, as ClearDetails does, forces a fresh query on the next read.
            set
            {
                electronicComponentsList = value;
                RaisePropertyChanged(() => ElectronicComponentsList);
            }
        }

        public ObservableCollection<MechanicalComponentItem> AllowedMechanicalComponents
        {
            get
            {
                if (allowedMechanicalComponents == null)
                {
                    ICollection<MechanicalComponentItem> list = null;
                    // When mechanical details are hidden, no query runs and an empty collection is
                    // cached instead.
                    if (ShouldShowMechanicalDetails)
                    {
                        // Each result is a triple. The first two items build the item, and the
                        // third is kept beside it so it can be copied onto the item next. For
                        // example, (c, x, true) yields an item for c with ElectronicAuthorized set
                        // to true.
                        var mechanicalComponentItems = MediaManagerStandardAndFocus.GetAllowedMechanicalComponentsForMedium(Id)
                            .Select(
                                almc =>
                                {
                                    var mci = new MechanicalComponentItem(almc.Item1, ComponentsManager, almc.Item2);
                                    return new Tuple<MechanicalComponentItem, bool>(mci, almc.Item3);
                                }).ToList();
                        mechanicalComponentItems.ForEach((m) =>
                        {
                            m.Item1.ElectronicAuthorized = m.Item2;
                        });

                        list = mechanicalComponentItems.Select(i => i.Item1).ToList();
                    }

                    // Always yields a collection, never null: the hidden case and the query case
                    // both end up as an ObservableCollection.
                    allowedMechanicalComponents = new ObservableCollection<MechanicalComponentItem>(list ?? new List<MechanicalComponentItem>());
                }


                return allowedMechanicalComponents;
            }
            set
            {
                allowedMechanicalComponents = value;
                RaisePropertyChanged(() => AllowedMechanicalComponents);
            }
        }

        /// <summary>
        /// Runs the load on a thread-pool thread with no completion callback. The returned task
        /// finishes once LoadDetailsAsync returns.
        /// </summary>
        protected override async Task ReloadDetails()
        {
            await Task.Run(() =>
            {
                LoadDetailsAsync();
            });
        }

        /// <summary>
        /// Runs on the calling thread. It clears the caches and then invokes OnLoadDetailsEnd
        /// through the dispatcher. If clearing throws, OnLoadDetailFailed receives the exception on
        /// the dispatcher instead. The callback runs in finally, so it fires after success and
        /// after failure alike.
        /// </summary>
        protected override void LoadDetailsAsync(Action doneCallback=null)
        {
            OnLoadDetailsBegin();

            try
            {
                ClearDetails();
                UiServices.DispatcherService.Invoke(OnLoadDetailsEnd);
            }
            catch (Exception ex)
            {
                UiServices.DispatcherService.Invoke(() =>
                {
                    OnLoadDetailFailed(ex);
                });
            }
            finally
            {
                doneCallback?.Invoke();
            }
        }

        /// <summary>
        /// Maps each (component, extra, source) triple to an item that records where the permission
        /// comes from. PermissionSource is tested as bit flags. For example, Component | Medium
        /// sets both flags true, and Medium alone sets only the second.
        /// </summary>
        protected override List<ElectronicComponentItem> LoadAllowedElectronicComponents()
        {
            return
                AccessRightsManager.GetAllowedElectronicComponentsWithSourceForMedium(Id)
                    .Select(
                        tuple =>
                            new ElectronicComponentItem(tuple.Item1, ComponentsManager, tuple.Item2,
                                (tuple.Item3 & PermissionSource.Component) == PermissionSource.Component,
                                (tuple.Item3 & PermissionSource.Medium) == PermissionSource.Medium)).ToList();
        }

        /// <summary>
        /// Nulls every detail collection so their getters, here or in the base, rebuild them on the
        /// next read. Each setter raises its own change notification.
        /// </summary>
        private void ClearDetails()
        {
            AccessProfiles = null;
            BlackListElectronicComponents = null;
            AllowedElectronicComponents = null;
            Jobs = null;
            AllowedMechanicalComponents = null;
            ElectronicComponentsList = null;
        }
    }
}
