/*
 * View model for one access profile row in a grid. It shows read-only values of the profile and
 * detail collections that load only when the row is expanded. Expanding or refreshing calls
 * LoadDetailsAsync, which hands LoadData, OnDataLoaded and OnLoadDetailFailed to the dispatcher
 * service. IsBusy, set for the whole load, makes overlapping expand and collapse requests get
 * refused. Collapsing clears IsExpanded and then drops the collections, while the editing members
 * report a row that is never in edit mode or dirty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight.Messaging;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.DataLayer.Comparers;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using DevExpress.Mvvm;
using System.ComponentModel;
using ObroRio.EasyAccess.Presentation.Common.Helpers;
using Utility.Logging;
using ObroRio.EasyAccess.Data.Model.AccessProfiles;
using ObroRio.EasyAccess.Common.Core.Services;
using DevExpress.Xpf.Grid;
using System.Windows;
using System.Collections.ObjectModel;
using VM = ObroRio.EasyAccess.Presentation.Common.ViewModels;
using LocalizationAccess = ObroRio.EasyAccess.Common.Localization.Presentation.Access;

namespace ObroRio.EasyAccess.Presentation.AccessProfiles.ViewModels
{
    [PhilosophySpecific(Philosophy.FocusPro)]
    public class AccessProfileGridRowViewModel : EntityValidatingViewModel<AccessProfile>, IEntityViewModelWithDetails<AccessProfile>, IEditableEntityViewModel<AccessProfile>, IViewModelWithDetails, IResetEntity
    {
        private readonly IAccessProfileManager profileManager;
        private readonly IEntryPointsManager entryPointsManager;
        private readonly IComponentsManager componentsManager;
        private readonly ICurrentUserManager currentUserManager;
        private readonly IMediaManager mediaManager;
        private readonly IHierarchyLogic hierarchyLogic;
        private readonly IUiServicesFacade uiServices;
        private readonly ILogger logger;

        //Lookup values
        private IDictionary<int, string> timeZonesStatesIdsAndNames;

        //Details expanded rows
        private ObservableCollection<DoorGroupItemWithDetails> doorGroups;
        /// <summary>
        /// Each detail collection is replaced as a whole by OnDataLoaded and set to null by
        /// FreeDetailResources, never cleared in place.
        /// </summary>
        private ObservableCollection<EntryPointItem> allowedComponents;
        private ObservableCollection<VM.MediumItemViewModel> assignedMedia;

        /// <summary>
        /// The base constructor receives the profile manager's AccessProfileManipulator;
        /// hierarchyLogic, uiServices and logger are stored as given.
        /// </summary>
        public AccessProfileGridRowViewModel(IAccessProfileManager profileManager, IEntryPointsManager entryPointsManager, IComponentsManager componentsManager, IUiServicesFacade uiServices, IMediaManager mediaManager, ICurrentUserManager currentUserManager, IHierarchyLogic hierarchyLogic, ILogger logger)
            : base(profileManager.AccessProfileManipulator)
        {
            if (profileManager == null)
            {
                throw new ArgumentNullException("profileManager");
            }
            if (mediaManager == null)
            {
                throw new ArgumentNullException("mediaManager");
            }
            if (entryPointsManager == null)
            {
                throw new ArgumentNullException("entryPointsManager");
            }
            if (componentsManager == null)
            {
                throw new ArgumentNullException("componentsManager");
            }
            if (currentUserManager == null)
            {
                throw new ArgumentNullException("currentUserManager");
            }
            this.profileManager = profileManager;
            this.mediaManager = mediaManager;
            this.entryPointsManager = entryPointsManager;
            this.componentsManager = componentsManager;
            this.currentUserManager = currentUserManager;
            this.hierarchyLogic = hierarchyLogic;
            this.uiServices = uiServices;
            this.logger = logger;
        }

        public string Name 
        { 
            get 
            {
                return Entity.Name; 
            } 
        }

        public string Description 
        { 
            get 
            {
                return Entity.Description; 
            } 
        }

        /// <summary>
        /// An empty string stands in when the profile has no medium time profile, so the grid cell
        /// never binds to null.
        /// </summary>
        public string MediumTimeProfileName
        {
            get
            {
                if (Entity.MediumTimeProfile != null)
                {
                    return Entity.MediumTimeProfile.Name;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// A new TimeProfileItem is built on every read from the current lookup table; OnDataLoaded
        /// raises a change for this property because the table only exists after a load.
        /// </summary>
        public ITimeProfileItem TimeZoneItem
        {
            get
            {
                if (Entity != null && Entity.MediumTimeProfile != null)
                {
                    return new TimeProfileItem(Entity.MediumTimeProfile, timeZonesStatesIdsAndNames, logger);
                }
                return null;
            }
        }

        public int BlockSize
        {
            get
            {
                return Entity.BlockSize;
            }
        }

        /// <summary>
        /// The date is exposed only when IsActive is exactly true; otherwise the row shows no start
        /// date.
        /// </summary>
        public DateTime? StartDate
        {
            get
            {
                if (Entity.StartDate.IsActive == true)
                {
                    return Entity.StartDate.Date;
                }
                return null;
            }
        }

        public DateTime? EndDate
        {
            get
            {
                if (Entity.EndDate.IsActive == true)
                {
                    return Entity.EndDate.Date;
                }
                return null;
            }
        }

        /// <summary>
        /// The setter raises a change so the bound detail grid picks up a replaced or nulled
        /// collection.
        /// </summary>
        public ObservableCollection<DoorGroupItemWithDetails> DoorGroups
        {
            get
            {
                return doorGroups;
            }
            private set
            {
                doorGroups = value;
                RaisePropertyChanged(() => DoorGroups);
            }
        }

        public ObservableCollection<EntryPointItem> AllowedComponents
        {
            get
            {
                return allowedComponents;
            }
            private set
            {
                allowedComponents = value;
                RaisePropertyChanged(() => AllowedComponents);
            }
        }

        public ObservableCollection<MediumItemViewModel> AssignedMedia
        {
            get
            {
                return assignedMedia;
            }
            private set
            {
                assignedMedia = value;
                RaisePropertyChanged(() => AssignedMedia);
            }
        }

        #region IGridDetailViewModel Members

        /// <summary>
        /// Set to true on both a successful and a failed load, and set back to false only by
        /// CollapseDetails.
        /// </summary>
        public bool IsExpanded
        {
            get;
            private set;
        }

        /// <summary>
        /// IsBusy is raised before the work is queued so that ExpandDetails and CollapseDetails
        /// refuse while loading; OnDataLoaded or OnLoadDetailFailed clears it.
        /// </summary>
        private void LoadDetailsAsync(Action doneCallback = null)
        {
            IsBusy = true;
            this.uiServices.DispatcherService.RunAsyncAndContinue(
                LoadData,
                OnDataLoaded,
                OnLoadDetailFailed,
                doneCallback);
        }

        /// <summary>
        /// The row stays marked as expanded after a failure, so a later RefreshExpandedDetails
        /// retries the load; the user is told through an error info bar sent by the messenger.
        /// </summary>
        private void OnLoadDetailFailed(Exception e)
        {
            IsBusy = false;
            IsExpanded = true;
            base.MessengerInstance.Send(OpenInfoBarMessage.CreateError(LocalizationAccess.AccessProfileStrings.AccessRightProfilesLoadFailedInfoBarMessage));
        }

        /// <summary>
        /// Steps run in order: lookup table, then a fresh grid-row copy of the profile replaces
        /// Entity, then media and entry points are read. Item1 of the result is the media, Item2
        /// the entry points of the current locking plan.
        /// </summary>
        public Tuple<IEnumerable<StandardUseElectronicMedium>, IList<EntryPoint>> LoadData()
        {
            this.timeZonesStatesIdsAndNames = this.profileManager.GetTimeZoneStatesIdsAndNames();
            AccessProfile entity = profileManager.GetAccessProfileForGridRow(this.Entity.Id);
            SetEntity(entity);
            var identifiers = profileManager.GetMediaForAccessProfile(this.Entity.Id);
            var entryPoints = entryPointsManager.GetEntryPointsForCurrentLockingPlan();

            return new Tuple<IEnumerable<StandardUseElectronicMedium>, IList<EntryPoint>>(identifiers, entryPoints);
        }

        public void OnDataLoaded(Tuple<IEnumerable<StandardUseElectronicMedium>, IList<EntryPoint>> data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // New collections are created on each load rather than cleared, so a refresh never
            // appends to earlier results.
            this.DoorGroups = new ObservableCollection<DoorGroupItemWithDetails>();
            this.AssignedMedia = new ObservableCollection<MediumItemViewModel>();
            foreach (DoorGroup dg in this.Entity.AllowedDoorGroups)
            {
                this.DoorGroups.Add(new DoorGroupItemWithDetails(dg, componentsManager, uiServices));
            }

            // Components of all allowed door groups, deduplicated by the entity comparer, are
            // merged with directly allowed components, then denied ones are removed. Each
            // remaining component is left-joined to entry points by ElectronicComponentId, with
            // keys compared as int?. Example: group components 1,2, allowed 3, denied 2, entry
            // points A for 1 and B, C for 3 give items (1,A), (3,B), (3,C). A component with no
            // entry point yields one item with a null entry point.
            var ecc = new EntityComparer<ElectronicComponent, int>();
            var allowedComponentsItems = (
                    this.Entity.AllowedDoorGroups.SelectMany(dg => dg.ElectronicComponents).
                    Distinct(ecc).
                    Union(this.Entity.AllowedComponents, ecc).
                    Except(this.Entity.DeniedComponents, ecc).
                    GroupJoin(data.Item2, ec => (int?)ec.Id, ep => ep.ElectronicComponentId, (ec, gj) => new { ec, gj }).
                    SelectMany(c => c.gj.DefaultIfEmpty(), (c, ep) => new EntryPointItem(componentsManager, hierarchyLogic, c.ec, ep ))
                );
            // The query runs once here, when the collection copies it.
            this.AllowedComponents = new ObservableCollection<EntryPointItem>(allowedComponentsItems);

            foreach (var medium in data.Item1)
            {
                this.AssignedMedia.Add(new MediumItemViewModel(medium, mediaManager));
            }

            // IsExpanded is set before IsBusy is cleared, so no collapse can slip in between them.
            IsExpanded = true;
            IsBusy = false;
            RaisePropertyChanged(() => TimeZoneItem);
        }

        /// <summary>
        /// Free memory for details only
        /// </summary>
        public void FreeDetailResources()
        {
            // Only collapsed rows lose their details; calling this while expanded keeps the
            // collections.
            if (!IsExpanded)
            {
                DoorGroups = null;
                AllowedComponents = null;
                AssignedMedia = null;
            }
        }

        /// <summary>
        /// Only expanded rows reload; for a collapsed row the callback is passed to
        /// RefuseExpandAction instead of starting a load.
        /// </summary>
        public void RefreshExpandedDetails(Action doneCallback = null)
        {
            if (IsExpanded)
            {
                this.LoadDetailsAsync(doneCallback);
                return;
            }
            ExpandHelper.RefuseExpandAction(null, doneCallback);
        }

        #region ExpandDetailCommand

        /// <summary>
        /// args is null when the call comes from code rather than the grid. When present, the grid
        /// is allowed to expand at once while the data is still loading.
        /// </summary>
        public void ExpandDetails(RowAllowEventArgs args = null, Action doneCallback = null)
        {
            if (IsBusy == true)
            {
                ExpandHelper.RefuseExpandAction(args, doneCallback);
                return;
            }
            if (args != null)
            {
                args.Allow = true;
                args.Handled = true;
            }

            this.LoadDetailsAsync(doneCallback);
        }

        #endregion

        #region CollapseDetailCommand

        /// <summary>
        /// args is dereferenced without a check, so the grid must always supply it. IsExpanded must
        /// be false before FreeDetailResources runs, or nothing is freed.
        /// </summary>
        public void CollapseDetails(RowAllowEventArgs args)
        {
            if (IsBusy == true)
            {
                ExpandHelper.RefuseExpandAction(args);
                return;
            }
            IsExpanded = false;
            args.Allow = true;
            args.Handled = true;
            this.FreeDetailResources();
        }

        #endregion
        #endregion

        /// <summary>
        /// The row is display-only: it is never in edit mode, never owns a unit of work and never
        /// reports changes.
        /// </summary>
        public bool IsInEditMode
        {
            get { return false; }
        }

        public bool OwnsUnitOfWork
        {
            get { return false; }
        }

        #region IEditableEntityViewModel Members

        public bool IsDirty
        {
            get { return false; }
        }

        /// <summary>
        /// Reloads the profile with GetAccessProfileWithDetails, not the grid-row query used by
        /// LoadData, and leaves the detail collections as they are.
        /// </summary>
        public void ResetEntity(int id)
        {
            AccessProfile entity = profileManager.GetAccessProfileWithDetails(id);
            SetEntity(entity);
        }

        /// <summary>
        /// The editing members are empty because the row never edits its profile.
        /// </summary>
        public void EndEditAsync(Action<Exception> callback)
        {
        }

        public void BeginEdit()
        {
        }

        public void EndEdit()
        {
        }

        public void CancelEdit()
        {
        }

        #endregion
    }
}
