/*
 * Base view model for mass-editing electronic media that adds a time-profile mass-edit switch and
 * two sets of component lists, one for components to allow and one for components to disallow.
 * Four commands move marked components between an available list and a chosen list, then push the
 * full chosen id list to every item in ItemsToEdit. Items assigned later receive the same ids
 * through OnAssigned. Time-profile edits go through the base class's mass-edit value store, keyed
 * by the TimeProfileId property; MediumTimeProfileMassEditEnabled creates and removes that entry,
 * and MediumTimeProfileId reads and writes it.
 */
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Data.WriteStore;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Presentation.Common.Utils;
using GalaSoft.MvvmLight.Messaging;
using ObroRio.EasyAccess.Common.Core.Services;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using ObroRio.EasyAccess.Data.ReadStore.Media.Models;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Media.MassEdit.ViewModels.Common
{
public abstract class StandardAndFocusMediaMassEditViewModel<TMediumViewModel> : ElectronicMediumMassEditViewModel<TMediumViewModel>
	where TMediumViewModel : IMediumItemViewModel, IAllowedComponentsItemViewModel, ITimeProfileItemViewModel
{
    /// <summary>
    /// Exposed to derived classes. The same logger is also given to each SafeRelayCommand created
    /// in the constructor.
    /// </summary>
    protected readonly ILogger Logger;
    /// <summary>
    /// Read once from the current user manager in the constructor and not updated afterwards.
    /// </summary>
    protected bool IsSeaNetLockingPlan { get; private set; }
    /// <summary>
    /// Never filled in this class; derived classes are expected to set it.
    /// </summary>
    protected ElectronicComponentItemViewModel[] AllComponents { get; set; }

    public ObservableCollection<MediumTimeProfileItem> MediumTimeProfiles { get; protected set; }

    private bool mediumTimeProfileMassEditEnabled;
    public bool MediumTimeProfileMassEditEnabled
    {
        get { return this.mediumTimeProfileMassEditEnabled; }
        set
        {
            // Returning on an unchanged value keeps a repeated true from resetting an already
            // chosen profile back to null.
            if (this.mediumTimeProfileMassEditEnabled == value) return;

            this.mediumTimeProfileMassEditEnabled = value;
            this.RaisePropertyChanged(() => this.MediumTimeProfileMassEditEnabled);

            // Enabling registers TimeProfileId as a mass-edit value of null, so the edit is active
            // before a profile is picked. Disabling removes the entry, so the property is no
            // longer part of the mass edit.
            if (value)
            {
                SetMassEditValue(m => (m as ITimeProfileItemViewModel).TimeProfileId, (int?)null);
            }
            else
            {
                RemoveMassEditValue(m => (m as ITimeProfileItemViewModel).TimeProfileId);
            }
            // MediumTimeProfileId reads the same mass-edit entry, so its bindings must be told
            // that it changed too.
            this.RaisePropertyChanged(() => this.MediumTimeProfileId);
        }
    }

    /// <summary>
    /// Reads and writes the entry that MediumTimeProfileMassEditEnabled creates and removes.
    /// Setting it does not turn that switch on.
    /// </summary>
    public int? MediumTimeProfileId
    {
        get { return (int?)GetMassEditValue(m => (m as ITimeProfileItemViewModel).TimeProfileId); }
        set { SetMassEditValue(m => (m as ITimeProfileItemViewModel).TimeProfileId, value); }
    }

    /// <summary>
    /// Each component list pairs with a Selected list holding the rows currently marked. The
    /// commands move marked rows from an Available list to the matching ComponentsTo list, or back.
    /// </summary>
    public BindingList<ElectronicComponentItemViewModel> ComponentsToAllow { get; private set; }
    public BindingList<ElectronicComponentItemViewModel> SelectedComponentsToAllow { get; private set; }
    public BindingList<ElectronicComponentItemViewModel> AvailableComponentsToAllow { get; protected set; }
    public BindingList<ElectronicComponentItemViewModel> SelectedAvailableComponentsToAllow { get; private set; }
    public BindingList<ElectronicComponentItemViewModel> ComponentsToDisallow { get; private set; }
    public BindingList<ElectronicComponentItemViewModel> SelectedComponentsToDisallow { get; private set; }
    public BindingList<ElectronicComponentItemViewModel> AvailableComponentsToDisallow { get; protected set; }
    public BindingList<ElectronicComponentItemViewModel> SelectedAvailableComponentsToDisallow { get; private set; }

    public ICommand AddComponentsToAllowCommand { get; private set; }
    public ICommand UndoAddComponentsToAllowCommand { get; private set; }
    public ICommand AddComponentsToDisallowCommand { get; private set; }
    public ICommand UndoAddComponentsToDisallowCommand { get; private set; }

    /// <summary>
    /// These row handles hold the focused row of each list. The commands set them to -1 once the
    /// rows have moved.
    /// </summary>
    private int selectedComponentsToAllowRowHandle;
    public int SelectedComponentsToAllowRowHandle
    {
        get { return this.selectedComponentsToAllowRowHandle; }
        set
        {
            this.selectedComponentsToAllowRowHandle = value;
            this.RaisePropertyChanged(() => this.SelectedComponentsToAllowRowHandle);
        }
    }

    private int selectedAvailableComponentsToAllowRowHandle;
    public int SelectedAvailableComponentsToAllowRowHandle
    {
        get { return this.selectedAvailableComponentsToAllowRowHandle; }
        set
        {
            this.selectedAvailableComponentsToAllowRowHandle = value;
            this.RaisePropertyChanged(() => this.SelectedAvailableComponentsToAllowRowHandle);
        }
    }

    private int selectedAvailableComponentsToDisallowFocusedRowHandle;
    public int SelectedComponentsToDisallowFocusedRowHandle
    {
        get { return this.selectedComponentsToDisallowFocusedRowHandle; }
        set
        {
            this.selectedComponentsToDisallowFocusedRowHandle = value;
            this.RaisePropertyChanged(() => this.SelectedComponentsToDisallowFocusedRowHandle);
        }
    }

    private int selectedComponentsToDisallowFocusedRowHandle;
    public int SelectedAvailableComponentsToDisallowFocusedRowHandle
    {
        get { return this.selectedAvailableComponentsToDisallowFocusedRowHandle; }
        set
        {
            this.selectedAvailableComponentsToDisallowFocusedRowHandle = value;
            this.RaisePropertyChanged(() => this.SelectedAvailableComponentsToDisallowFocusedRowHandle);
        }
    }

    /// <summary>
    /// All eight lists start empty. Only the two Available lists have protected setters, so derived
    /// classes can replace them with their own contents.
    /// </summary>
    protected StandardAndFocusMediaMassEditViewModel(
        ICurrentUserManager currentUserManager,
        IMediaManager mediaManager,
        ICommandBus commandBus,
        IUiServicesFacade uiServicesFacade,
        IInfoBarService infoBarService,
        IMessenger messenger,
        IPreventExitService preventExitService, ILogger logger)
        : base(currentUserManager, mediaManager, commandBus, uiServicesFacade, infoBarService, messenger, preventExitService)
    {
        this.Logger = logger;

        this.ComponentsToAllow = new BindingList<ElectronicComponentItemViewModel>(new List<ElectronicComponentItemViewModel>());
        this.SelectedComponentsToAllow = new BindingList<ElectronicComponentItemViewModel>(new List<ElectronicComponentItemViewModel>());
        this.AvailableComponentsToAllow = new BindingList<ElectronicComponentItemViewModel>(new List<ElectronicComponentItemViewModel>());
        this.SelectedAvailableComponentsToAllow = new BindingList<ElectronicComponentItemViewModel>(new List<ElectronicComponentItemViewModel>());

        this.ComponentsToDisallow = new BindingList<ElectronicComponentItemViewModel>(new List<ElectronicComponentItemViewModel>());
        this.SelectedComponentsToDisallow = new BindingList<ElectronicComponentItemViewModel>(new List<ElectronicComponentItemViewModel>());
        this.AvailableComponentsToDisallow = new BindingList<ElectronicComponentItemViewModel>(new List<ElectronicComponentItemViewModel>());
        this.SelectedAvailableComponentsToDisallow = new BindingList<ElectronicComponentItemViewModel>(new List<ElectronicComponentItemViewModel>());

        this.AddComponentsToAllowCommand = new SafeRelayCommand(AddComponentsToAllowCommandExecute, logger);
        this.UndoAddComponentsToAllowCommand = new SafeRelayCommand(UndoAddComponentsToAllowCommandExecute, logger);
        this.AddComponentsToDisallowCommand = new SafeRelayCommand(AddComponentsToDisallowCommandExecute, logger);
        this.UndoAddComponentsToDisallowCommand = new SafeRelayCommand(UndoAddComponentsToDisallowCommandExecute, logger);

        this.IsSeaNetLockingPlan = currentUserManager.IsCurrentLockingPlanSeaNet();
    }

    /// <summary>
    /// Newly assigned items get the current allow and disallow ids after the base handling, so they
    /// match items that were already part of the edit.
    /// </summary>
    protected override void OnAssigned(TMediumViewModel[] assignedItems)
    {
        base.OnAssigned(assignedItems);
        SetAllowedAndDisallowedComponentsToItems(assignedItems);
    }

    private void AddComponentsToAllowCommandExecute()
    {
        // The four lists touched by the move are handed to BindingListEventsPostponer for the
        // whole block, which includes pushing the ids to the items.
        using (new BindingListEventsPostponer<ElectronicComponentItemViewModel>(this.AvailableComponentsToAllow, this.ComponentsToAllow, this.SelectedAvailableComponentsToAllow, this.SelectedComponentsToAllow))
        {
            // A copy of the selection is iterated, so changes to the selection list while rows
            // move cannot break the enumeration. Example: with 2 and 5 marked among available 1, 2
            // and 5, the available list keeps only 1 and ComponentsToAllow gains 2 and 5.
            foreach (var component in this.SelectedAvailableComponentsToAllow.ToArray())
            {
                this.AvailableComponentsToAllow.Remove(component);
                this.ComponentsToAllow.Add(component);
            }
            // Both selection lists are cleared, not just the source one, so no marked row refers
            // to a component that has changed list.
            this.SelectedAvailableComponentsToAllow.Clear();
            this.SelectedComponentsToAllow.Clear();

            // Every item in ItemsToEdit receives the full new id list, not just the moved
            // components.
            SetAllowedComponentsToItems(this.ItemsToEdit);
        }

        // Set to -1 only after the block has ended, leaving no focused row in the list the
        // components left.
        this.SelectedAvailableComponentsToAllowRowHandle = -1;
    }

    /// <summary>
    /// Reverse of the add command: marked chosen components go back to the available list, and the
    /// items receive the reduced id list.
    /// </summary>
    private void UndoAddComponentsToAllowCommandExecute()
    {
        using (new BindingListEventsPostponer<ElectronicComponentItemViewModel>(this.AvailableComponentsToAllow, this.ComponentsToAllow, this.SelectedAvailableComponentsToAllow, this.SelectedComponentsToAllow))
        {
            foreach (var component in this.SelectedComponentsToAllow.ToArray())
            {
                this.ComponentsToAllow.Remove(component);
                this.AvailableComponentsToAllow.Add(component);
            }
            this.SelectedAvailableComponentsToAllow.Clear();
            this.SelectedComponentsToAllow.Clear();

            SetAllowedComponentsToItems(this.ItemsToEdit);
        }

        this.SelectedComponentsToAllowRowHandle = -1;
    }

    /// <summary>
    /// Same steps as the allow command, applied to the disallow lists. The allow lists are not
    /// touched here.
    /// </summary>
    private void AddComponentsToDisallowCommandExecute()
    {
        using (new BindingListEventsPostponer<ElectronicComponentItemViewModel>(
            this.AvailableComponentsToDisallow,
            this.ComponentsToDisallow,
            this.SelectedAvailableComponentsToDisallow,
            this.SelectedComponentsToDisallow))
        {
            foreach (var component in this.SelectedAvailableComponentsToDisallow.ToArray())
            {
                this.AvailableComponentsToDisallow.Remove(component);
                this.ComponentsToDisallow.Add(component);
            }
            this.SelectedAvailableComponentsToDisallow.Clear();
            this.SelectedComponentsToDisallow.Clear();

            SetDisallowedComponentsToItems(ItemsToEdit);
        }

        this.SelectedAvailableComponentsToDisallowFocusedRowHandle = -1;
    }

    /// <summary>
    /// Returns marked disallowed components to the available list and pushes the reduced id list to
    /// the items.
    /// </summary>
    private void UndoAddComponentsToDisallowCommandExecute()
    {
        using (new BindingListEventsPostponer<ElectronicComponentItemViewModel>(
            this.AvailableComponentsToDisallow,
            this.ComponentsToDisallow,
            this.SelectedAvailableComponentsToDisallow,
            this.SelectedComponentsToDisallow))
        {
            foreach (var component in this.SelectedComponentsToDisallow.ToArray())
            {
                this.ComponentsToDisallow.Remove(component);
                this.AvailableComponentsToDisallow.Add(component);
            }
            this.SelectedAvailableComponentsToDisallow.Clear();
            this.SelectedComponentsToDisallow.Clear();

            SetDisallowedComponentsToItems(this.ItemsToEdit);
        }

        this.SelectedComponentsToDisallowFocusedRowHandle = -1;
    }


    /// <summary>
    /// Ids are collected once, and the same array is passed to every item. With ComponentsToAllow
    /// holding components 3 and 7, each item receives [3, 7]; an empty list sends an empty array.
    /// </summary>
    private void SetAllowedComponentsToItems(IEnumerable<TMediumViewModel> items)
    {
        var ids = this.ComponentsToAllow.Select(c => c.Id).ToArray();
        foreach (var item in items)
            item.SetComponentsToAllow(ids);
    }

    /// <summary>
    /// Mirrors SetAllowedComponentsToItems for the disallow list; only SetComponentsToDisallow is
    /// called on each item.
    /// </summary>
    private void SetDisallowedComponentsToItems(IEnumerable<TMediumViewModel> items)
    {
        var ids = this.ComponentsToDisallow.Select(c => c.Id).ToArray();
        foreach (var item in items)
            item.SetComponentsToDisallow(ids);
    }


    /// <summary>
    /// Used when items join the edit, since they need both lists at once. Both arrays are built
    /// before the loop, so every item gets the same snapshot.
    /// </summary>
    private void SetAllowedAndDisallowedComponentsToItems(IEnumerable<TMediumViewModel> items)
    {
        var allowedIds = this.ComponentsToAllow.Select(c => c.Id).ToArray();
        var disallowedIds = this.ComponentsToDisallow.Select(c => c.Id).ToArray();

        foreach (var item in items)
        {
            item.SetComponentsToAllow(allowedIds);
            item.SetComponentsToDisallow(disallowedIds);
        }
    }
}
}
