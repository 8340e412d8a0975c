/*
 * View model for mass-editing Focus electronic components that adds two pick-list workflows on top
 * of the shared standard/Focus base: choosing media to deny on every edited component and choosing
 * media to undeny. Each workflow keeps an available list, a chosen list and a selection list for
 * each, and four commands move selected media between them. After each move the chosen medium ids
 * are pushed to every item in ItemsToEdit. Assigning or unassigning components recomputes the
 * available lists from the denied media of the items being edited. LoadDataAsync fills
 * ItemsNotToEdit and AllMedia before any of these lists are computed.
 */
namespace ObroRio.EasyAccess.Presentation.Components.MassEdit.ViewModels.Focus
{
    using ObroRio.EasyAccess.Common.Core.Philosophy;
    using ObroRio.EasyAccess.Common.Core.Services;
    using ObroRio.EasyAccess.Common.Services;
    using ObroRio.EasyAccess.Common.Services.Security;
    using Data.ReadStore.Components.Focus;
    using Data.WriteStore;
    using Data.WriteStore.Components;
    using Data.WriteStore.Components.Focus;
    using Data.WriteStore.Modifications;
    using Presentation.Common.Commands;
    using Presentation.Common.Utils;
    using Presentation.Common.ViewModels;
    using ObroRio.EasyAccess.Presentation.Components.Validators.Focus;
    using ObroRio.EasyAccess.Presentation.Components.MassEdit.ViewModels.Common;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Input;
    using Utility.Logging;
    using GalaSoft.MvvmLight.Messaging;

    /// <summary>
    /// Mass-edit view model used only under the Focus philosophy; it reuses the base class for
    /// component assignment and request sending and adds the deny/undeny media lists.
    /// </summary>
    [PhilosophySpecific(
        Philosophy.Focus)]
    public class FocusElectronicComponentsMassEditViewModel : StandardAndFocusElectronicComponentMassEditViewModel<FocusComponentItemViewModel>
    {
        /// <summary>
        /// Kept as the Focus-specific query type so LoadDataAsync can call the Focus queries; the
        /// same instance is also passed to the base constructor.
        /// </summary>
        private readonly IFocusElectronicComponentMassEditQuery dataQuery;
        private readonly IMediaManager mediaManager;
        private readonly IFocusElectronicComponentsMassEditValidator viewModelValidator;

        /// <summary>
        /// Media chosen to be denied on all edited components; their ids are what
        /// SetDeniedMediaToAddOnItems pushes to the items.
        /// </summary>
        private BindingList<MediumItemViewModel> mediaToDeny;

        /// <summary>
        /// Media the user may still pick for denying, rebuilt by
        /// ResetDeniedMediaAssignableCollections and changed in place by the deny commands.
        /// </summary>
        private BindingList<MediumItemViewModel> availableMediaToDeny;

        private BindingList<MediumItemViewModel> selectedMediaToDeny;

        private BindingList<MediumItemViewModel> selectedAvailableMediaToDeny;

        /// <summary>
        /// Media chosen to be undenied, mirrored onto items by SetDeniedMediaToRemoveFromItems.
        /// </summary>
        private BindingList<MediumItemViewModel> mediaToUndeny;

        private BindingList<MediumItemViewModel> availableMediaToUndeny;

        private BindingList<MediumItemViewModel> selectedMediaToUndeny;

        private BindingList<MediumItemViewModel> selectedAvailableMediaToUndeny;

        /// <summary>
        /// Focused row handles for the four grids; each command that clears a selection also sets
        /// the matching handle to -1.
        /// </summary>
        private int selectedMediaToDenyFocusedRowHandle;

        private int selectedAvailableMediaToDenyFocusedRowHandle;

        private int selectedAvailableMediaToUndenyFocusedRowHandle;

        private int selectedMediaToUndenyFocusedRowHandle;

        public BindingList<MediumItemViewModel> MediaToDeny
        {
            get => this.mediaToDeny;
            set
            {
                this.mediaToDeny = value;
                this.RaisePropertyChanged(() => this.MediaToDeny);
            }
        }

        public BindingList<MediumItemViewModel> AvailableMediaToDeny
        {
            get => this.availableMediaToDeny;
            set
            {
                this.availableMediaToDeny = value;
                this.RaisePropertyChanged(() => this.AvailableMediaToDeny);
            }
        }

        public BindingList<MediumItemViewModel> SelectedMediaToDeny
        {
            get => this.selectedMediaToDeny;
            set
            {
                this.selectedMediaToDeny = value;
                this.RaisePropertyChanged(() => this.SelectedMediaToDeny);
            }
        }

        public BindingList<MediumItemViewModel> SelectedAvailableMediaToDeny
        {
            get => this.selectedAvailableMediaToDeny;
            set
            {
                this.selectedAvailableMediaToDeny = value;
                this.RaisePropertyChanged(() => this.SelectedAvailableMediaToDeny);
            }
        }

        public BindingList<MediumItemViewModel> MediaToUndeny
        {
            get => this.mediaToUndeny;
            set
            {
                this.mediaToUndeny = value;
                this.RaisePropertyChanged(() => this.MediaToUndeny);
            }
        }

        public BindingList<MediumItemViewModel> AvailableMediaToUndeny
        {
            get => this.availableMediaToUndeny;
            set
            {
                this.availableMediaToUndeny = value;
                this.RaisePropertyChanged(() => this.AvailableMediaToUndeny);
            }
        }

        public BindingList<MediumItemViewModel> SelectedMediaToUndeny
        {
            get => this.selectedMediaToUndeny;
            set
            {
                this.selectedMediaToUndeny = value;
                this.RaisePropertyChanged(() => this.SelectedMediaToUndeny);
            }
        }

        public BindingList<MediumItemViewModel> SelectedAvailableMediaToUndeny
        {
            get => this.selectedAvailableMediaToUndeny;
            set
            {
                this.selectedAvailableMediaToUndeny = value;
                this.RaisePropertyChanged(() => this.SelectedAvailableMediaToUndeny);
            }
        }

        public int SelectedMediaToDenyFocusedRowHandle
        {
            get => this.selectedMediaToDenyFocusedRowHandle;
            set
            {
                this.selectedMediaToDenyFocusedRowHandle = value;
                this.RaisePropertyChanged(() => this.SelectedMediaToDenyFocusedRowHandle);
            }
        }

        public int SelectedAvailableMediaToDenyFocusedRowHandle
        {
            get => this.selectedAvailableMediaToDenyFocusedRowHandle;
            set
            {
                this.selectedAvailableMediaToDenyFocusedRowHandle = value;
                this.RaisePropertyChanged(() => this.SelectedAvailableMediaToDenyFocusedRowHandle);
            }
        }

        public int SelectedAvailableMediaToUndenyFocusedRowHandle
        {
            get => this.selectedAvailableMediaToUndenyFocusedRowHandle;
            set
            {
                this.selectedAvailableMediaToUndenyFocusedRowHandle = value;
                this.RaisePropertyChanged(() => this.SelectedAvailableMediaToUndenyFocusedRowHandle);
            }
        }

        public int SelectedMediaToUndenyFocusedRowHandle
        {
            get => this.selectedMediaToUndenyFocusedRowHandle;
            set
            {
                this.selectedMediaToUndenyFocusedRowHandle = value;
                this.RaisePropertyChanged(() => this.SelectedMediaToUndenyFocusedRowHandle);
            }
        }

        public ICommand AddMediaToDenyCommand { get; private set; }

        public ICommand UndoAddMediaToDenyCommand { get; private set; }

        public ICommand AddMediaToUndenyCommand { get; private set; }

        public ICommand UndoAddMediaToUndenyCommand { get; private set; }

        /// <summary>
        /// Takes the base services plus the media manager and the Focus validator, which are needed
        /// only here to build item and medium view models.
        /// </summary>
        public FocusElectronicComponentsMassEditViewModel(
            IFocusElectronicComponentMassEditQuery dataQuery,
            ICurrentUserManager userManager,
            IComponentsManager componentsManager,
            IMediaManager mediaManager,
            IUiServicesFacade uiServicesFacade,
            ICommandBus commandBus,
            IInfoBarService infoBarService,
            IPreventExitService preventExitService,
            IMessenger messenger,
            IFocusElectronicComponentsMassEditValidator viewModelValidator,
            ILogger logger)
            : base(dataQuery, userManager, componentsManager, uiServicesFacade, commandBus, infoBarService, preventExitService, messenger, logger)
        {
            this.dataQuery = dataQuery;
            this.mediaManager = mediaManager;
            this.viewModelValidator = viewModelValidator;

            // Each command is wrapped in SafeRelayCommand with the base logger.
            this.AddMediaToDenyCommand = new SafeRelayCommand(this.AddToMediaToDenyCommandExecute, this.Logger);
            this.UndoAddMediaToDenyCommand = new SafeRelayCommand(this.UndoMediaToDenyCommandExecute, this.Logger);
            this.AddMediaToUndenyCommand = new SafeRelayCommand(this.AddToMediaToUndenyCommandExecute, this.Logger);
            this.UndoAddMediaToUndenyCommand = new SafeRelayCommand(this.UndoMediaToUndenyCommandExecute, this.Logger);

            // All eight lists start empty so bindings see non-null lists before LoadDataAsync
            // runs.
            this.mediaToDeny = new BindingList<MediumItemViewModel>();
            this.selectedMediaToDeny = new BindingList<MediumItemViewModel>();
            this.availableMediaToDeny = new BindingList<MediumItemViewModel>();
            this.selectedAvailableMediaToDeny = new BindingList<MediumItemViewModel>();

            this.mediaToUndeny = new BindingList<MediumItemViewModel>();
            this.selectedMediaToUndeny = new BindingList<MediumItemViewModel>();
            this.availableMediaToUndeny = new BindingList<MediumItemViewModel>();
            this.selectedAvailableMediaToUndeny = new BindingList<MediumItemViewModel>();
        }

        /// <summary>
        /// Runs the base initialisers for calendars, time profile and freepass mode; called from
        /// LoadDataAsync once AllMedia and ItemsNotToEdit are set.
        /// </summary>
        private void InitObservableCollections()
        {
            this.InitCalendars();
            this.InitComponentTimeProfile();
            this.InitFreepassMode();
        }

        /// <summary>
        /// Moves the selected available media into the deny list, then updates every edited item
        /// with the new deny ids.
        /// </summary>
        private void AddToMediaToDenyCommandExecute()
        {
            // The moves run inside a BindingListEventsPostponer over both lists, which is disposed
            // before the items are updated.
            using (new BindingListEventsPostponer<MediumItemViewModel>(new List<BindingList<MediumItemViewModel>> { this.availableMediaToDeny, this.mediaToDeny }))
            {
                // Iterates a copy, so the loop is unaffected if the selection list changes while
                // media are moved.
                foreach (var medium in this.selectedAvailableMediaToDeny.ToList())
                {
                    this.availableMediaToDeny.Remove(medium);
                    this.mediaToDeny.Add(medium);
                }
            }

            // Pushes the full deny list, not just the moved media, so each item always holds the
            // current set of ids.
            this.SetDeniedMediaToAddOnItems(this.ItemsToEdit);

            this.SelectedAvailableMediaToDeny.Clear();
            this.SelectedAvailableMediaToDenyFocusedRowHandle = -1;
        }

        /// <summary>
        /// Reverses AddToMediaToDenyCommandExecute for the selected chosen media; the available
        /// list is not rebuilt, so media simply return to its end.
        /// </summary>
        private void UndoMediaToDenyCommandExecute()
        {
            using (new BindingListEventsPostponer<MediumItemViewModel>(new List<BindingList<MediumItemViewModel>> { this.availableMediaToDeny, this.mediaToDeny }))
            {
                foreach (var medium in this.selectedMediaToDeny.ToList())
                {
                    this.mediaToDeny.Remove(medium);
                    this.availableMediaToDeny.Add(medium);
                }
            }

            this.SetDeniedMediaToAddOnItems(this.ItemsToEdit);

            this.SelectedMediaToDeny.Clear();
            this.SelectedMediaToDenyFocusedRowHandle = -1;
        }

        /// <summary>
        /// Same pattern as the deny command for the undeny lists; the selection is copied before
        /// the postponer is created.
        /// </summary>
        private void AddToMediaToUndenyCommandExecute()
        {
            var mediaToAddToUndeny = this.selectedAvailableMediaToUndeny.ToList();

            using (new BindingListEventsPostponer<MediumItemViewModel>(new List<BindingList<MediumItemViewModel>> { this.availableMediaToUndeny, this.mediaToUndeny }))
            {
                foreach (var medium in mediaToAddToUndeny)
                {
                    this.availableMediaToUndeny.Remove(medium);
                    this.mediaToUndeny.Add(medium);
                }
            }

            this.SetDeniedMediaToRemoveFromItems(this.ItemsToEdit);

            this.SelectedAvailableMediaToUndeny.Clear();
            this.SelectedAvailableMediaToUndenyFocusedRowHandle = -1;
        }

        /// <summary>
        /// Moves selected media out of the undeny list back to the available list and re-pushes the
        /// remaining undeny ids to the items.
        /// </summary>
        private void UndoMediaToUndenyCommandExecute()
        {
            var mediaToUndoAddToUndeny = this.selectedMediaToUndeny.ToList();

            using (new BindingListEventsPostponer<MediumItemViewModel>(new List<BindingList<MediumItemViewModel>> { this.availableMediaToUndeny, this.mediaToUndeny }))
            {
                foreach (var medium in mediaToUndoAddToUndeny)
                {
                    this.mediaToUndeny.Remove(medium);
                    this.availableMediaToUndeny.Add(medium);
                }
            }

            this.SetDeniedMediaToRemoveFromItems(this.ItemsToEdit);

            this.SelectedMediaToUndeny.Clear();
            this.SelectedMediaToUndenyFocusedRowHandle = -1;
        }

        /// <summary>
        /// Builds the id array once and hands the same array to each item; with an empty deny list
        /// each item receives an empty array.
        /// </summary>
        private void SetDeniedMediaToAddOnItems(IEnumerable<FocusComponentItemViewModel> items)
        {
            var mediaToDenyIds = this.mediaToDeny.Select(m => m.Id).ToArray();

            foreach (var item in items)
            {
                item.SetMediaToDeny(mediaToDenyIds);
            }
        }

        /// <summary>
        /// Despite the local's name, the ids come from mediaToUndeny and are passed to
        /// SetMediaToUndeny.
        /// </summary>
        private void SetDeniedMediaToRemoveFromItems(IEnumerable<FocusComponentItemViewModel> items)
        {
            var mediaToDenyIds = this.mediaToUndeny.Select(m => m.Id).ToArray();

            foreach (var item in items)
            {
                item.SetMediaToUndeny(mediaToDenyIds);
            }
        }

        /// <summary>
        /// Runs the base assignment first, then gives only the newly assigned items the current
        /// deny and undeny choices, and finally recomputes both available lists because the edited
        /// set has changed.
        /// </summary>
        protected override void OnAssigned(FocusComponentItemViewModel[] assignedItems)
        {
            base.OnAssigned(assignedItems);

            this.SetDeniedMediaToAddOnItems(assignedItems);

            this.SetDeniedMediaToRemoveFromItems(assignedItems);

            this.ResetDeniedMediaAssignableCollections();
        }

        /// <summary>
        /// Only the available lists are recomputed; the unassigned items keep whatever deny and
        /// undeny ids were set on them.
        /// </summary>
        protected override void OnUnassigned(FocusComponentItemViewModel[] unassignedItems)
        {
            base.OnUnassigned(unassignedItems);

            this.ResetDeniedMediaAssignableCollections();
        }

        /// <summary>
        /// Wraps the base request arguments unchanged in the Focus-specific request type.
        /// </summary>
        protected override ComponentMassEditRequest CreateRequest(int lockingplanId, string username, IEnumerable<IEntityModificationsPackage> modifiedEntities)
        {
            return new FocusMassEditRequest(lockingplanId, username, modifiedEntities);
        }

        /// <summary>
        /// Computes the ids denied on every edited item (an intersection seeded with all media ids)
        /// and those denied on at least one (a union seeded empty). Example: A denies {1,2} and B
        /// denies {2,3}, so all = {2} and any = {1,2,3}. Medium 2 is then not offered for denying,
        /// and media 1, 2 and 3 are offered for undenying unless already chosen.
        /// </summary>
        private void ResetDeniedMediaAssignableCollections()
        {
            var electronicMediaInAllElectronicComponents = this.AllMedia.Select(me => me.Id).ToList();
            var electronicMediaInAnyElectronicComponents = new List<int>();

            // With no items to edit, the intersection stays equal to all media ids and the union
            // stays empty, so both available lists end up empty.
            foreach (var item in this.ItemsToEdit)
            {
                var deniedMedia = item.DeniedMedia;

                electronicMediaInAllElectronicComponents = electronicMediaInAllElectronicComponents.Intersect(deniedMedia).ToList();
                electronicMediaInAnyElectronicComponents = electronicMediaInAnyElectronicComponents.Union(deniedMedia).ToList();
            }

            // Media already in mediaToDeny are excluded, and so is any medium that every edited
            // item already denies.
            var availableMediaToDeny = this.AllMedia.Except(this.mediaToDeny)
                .Where(mv => electronicMediaInAllElectronicComponents.All(m => !(m == mv.Id))).ToList();

            // Assigned through the property as a new list, which raises the change notification;
            // existing selections in the old list are not carried over.
            this.AvailableMediaToDeny = new BindingList<MediumItemViewModel>(availableMediaToDeny);

            // Only media denied on at least one edited item can be undenied, minus those already
            // chosen.
            var availableMediaToUndeny = this.AllMedia.Except(this.mediaToUndeny)
                .Where(mv => electronicMediaInAnyElectronicComponents.Any(i => i == mv.Id)).ToList();

            this.AvailableMediaToUndeny = new BindingList<MediumItemViewModel>(availableMediaToUndeny);
        }

        /// <summary>
        /// Order matters: items and AllMedia must exist before the init and reset calls, since
        /// ResetDeniedMediaAssignableCollections reads AllMedia and ItemsToEdit.
        /// </summary>
        protected override void LoadDataAsync()
        {
            // Loads all electronic components with details for the current locking plan; every one
            // starts in ItemsNotToEdit.
            var ecs = this.dataQuery.GetAllElectronicComponentsWithDetails(this.UserManager.GetCurrentLockingplanId());

            this.ItemsNotToEdit = new BindingList<FocusComponentItemViewModel>(
                ecs.Select(
                    (ec) =>
                    {
                        // Each item gets the Focus validator and the electronic component
                        // manipulator, then takes its data from the loaded component through
                        // SetMechatronic.
                        var item = new FocusComponentItemViewModel(this.viewModelValidator, this.ComponentsManager.ElectronicComponentManipulator);

                        item.SetMechatronic(ec);

                        return item;
                    }).ToList());

            // Media for the same locking plan become MediumItemViewModels; these instances are the
            // ones moved between the deny and undeny lists.
            this.AllMedia = this.dataQuery.GetElectronicMediaForDialogList(this.UserManager.GetCurrentLockingplanId())
                .Select((m) => new MediumItemViewModel(m, this.mediaManager)).ToArray();

            // Sets up the base collections, then the allowed and denied media lists, then the
            // component selection lists.
            this.InitObservableCollections();
            this.ResetAllowedMediaAssignableCollections();
            this.ResetDeniedMediaAssignableCollections();
            this.ResetSelectedComponentCollections();
        }
    }
}
