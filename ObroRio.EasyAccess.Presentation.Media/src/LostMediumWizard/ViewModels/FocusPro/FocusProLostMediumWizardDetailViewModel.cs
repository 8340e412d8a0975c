/*
 * Drives a two-pane editor that decides which door groups and electronic components lose access
 * for one lost medium, then turns that choice into a mass-edit request. OnDataLoading reads the
 * medium's access profiles first. LoadElectronicComponents and LoadDoorGroups then split
 * components and door groups into a left "deny" pane and a right "keep" pane, based on what those
 * profiles allow. Four commands move the current selections between panes: moving left marks
 * components with MediumIdToDeny and adds them to the inherited ItemsToEdit, while moving right
 * drops them from it and reverts them. Components covered by a denied door group leave both
 * component lists and live only in ItemsToEdit until they are released. CreateRequest packages the
 * edited entities with MediumIdToDeny.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;

using Autofac;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Presentation.Media;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.AccessRights;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.ReadStore;
using ObroRio.EasyAccess.Data.ReadStore.Components.FocusPro;
using ObroRio.EasyAccess.Data.ReadStore.Components.Models.MassEdit;
using ObroRio.EasyAccess.Data.ReadStore.Components.Models.MassEdit.FocusPro;
using ObroRio.EasyAccess.Data.Model.AccessProfiles;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.WriteStore;
using ObroRio.EasyAccess.Data.WriteStore.Components;
using ObroRio.EasyAccess.Data.WriteStore.Components.FocusPro;
using ObroRio.EasyAccess.Data.WriteStore.Modifications;
using ObroRio.EasyAccess.Presentation.Common.Utils;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using GalaSoft.MvvmLight.Messaging;
using ObroRio.EasyAccess.Data.ReadStore.Components;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Media.LostMediumWizard.ViewModels.FocusPro
{
  /// <summary>
  /// Left lists hold what will be denied for the lost medium and right lists what stays untouched;
  /// each pane has a matching Selected list that the move commands read and then clear.
  /// </summary>
  [PhilosophySpecific(Philosophy.FocusPro)]
  public class FocusProLostMediumWizardDetailViewModel
    : LostMediumWizard.ViewModels.Common.LostMediumWizardViewModel<FocusProComponentItemViewModel>
  {
    /// <summary>
    /// Supplies every electronic component of the locking plan, with details, when components are
    /// loaded.
    /// </summary>
    private readonly IFocusProElectronicComponentMassEditQuery dataQuery;
    /// <summary>
    /// Maps an access profile id to the component ids and door group ids it allows; it is used only
    /// while loading, to pick the initial left-side entries.
    /// </summary>
    private readonly IAccessRightsManager accessRightsManager;

    /// <summary>
    /// The move methods touch these fields directly, while the loaders replace the lists through
    /// the properties so bindings see the new instance.
    /// </summary>
    private BindingList<DoorGroupItem> doorGroupsToDenyLeft;
    private BindingList<DoorGroupItem> doorGroupsNotToDenyRight;
    private BindingList<DoorGroupItem> selectedDoorGroupsToDenyLeft;
    private BindingList<DoorGroupItem> selectedDoorGroupsNotToDenyRight;
    /// <summary>
    /// Null until LoadElectronicComponents runs, because the constructor does not create the two
    /// component lists; MakeDoorGroupDenied later swaps them for new instances.
    /// </summary>
    private BindingList<FocusProComponentItemViewModel> componentsToDenyLeft;
    private BindingList<FocusProComponentItemViewModel> componentsNotToDenyRight;
    private BindingList<FocusProComponentItemViewModel> selectedComponentsToDenyLeft;
    private BindingList<FocusProComponentItemViewModel> selectedComponentsNotToDenyRight;

    /// <summary>
    /// Each command can execute only while the selection list of the pane its items leave is
    /// non-empty, as set up in the constructor.
    /// </summary>
    public ICommand MoveDoorGroupToLeftCommand { get; private set; }
    public ICommand MoveDoorGroupToRightCommand { get; private set; }
    public ICommand MoveComponentToLeftCommand { get; private set; }
    public ICommand MoveComponentToRightCommand { get; private set; }

    /// <summary>
    /// Profiles of the medium being denied, fetched once per load; both loaders iterate it, so it
    /// must be assigned before either of them runs.
    /// </summary>
    private IEnumerable<AccessProfile> currentMediumAccessProfiles;

    /// <summary>
    /// Every list property raises a change notification in its setter, so swapping in a new
    /// BindingList updates bound views; adding to or removing from the existing list does not pass
    /// through the setter.
    /// </summary>
    public BindingList<DoorGroupItem> DoorGroupsToDenyLeft
    {
      get
      {
        return this.doorGroupsToDenyLeft;
      }
      protected set
      {
        this.doorGroupsToDenyLeft = value;
        this.RaisePropertyChanged(() => this.DoorGroupsToDenyLeft);
      }
    }

    public BindingList<DoorGroupItem> DoorGroupsNotToDenyRight
    {
      get
      {
        return this.doorGroupsNotToDenyRight;
      }
      protected set
      {
        this.doorGroupsNotToDenyRight = value;
        this.RaisePropertyChanged(() => this.DoorGroupsNotToDenyRight);
      }
    }

    public BindingList<DoorGroupItem> SelectedDoorGroupsToDenyLeft
    {
      get
      {
        return this.selectedDoorGroupsToDenyLeft;
      }
      protected set
      {
        this.selectedDoorGroupsToDenyLeft = value;
        this.RaisePropertyChanged(() => this.SelectedDoorGroupsToDenyLeft);
      }
    }

    public BindingList<DoorGroupItem> SelectedDoorGroupsNotToDenyRight
    {
      get
      {
        return this.selectedDoorGroupsNotToDenyRight;
      }
      protected set
      {
        this.selectedDoorGroupsNotToDenyRight = value;
        this.RaisePropertyChanged(() => this.SelectedDoorGroupsNotToDenyRight);
      }
    }

    public BindingList<FocusProComponentItemViewModel> ComponentsToDenyLeft
    {
      get
      {
        return this.componentsToDenyLeft;
      }
      protected set
      {
        this.componentsToDenyLeft = value;
        this.RaisePropertyChanged(() => this.ComponentsToDenyLeft);
      }
    }

    public BindingList<FocusProComponentItemViewModel> ComponentsNotToDenyRight
    {
      get
      {
        return this.componentsNotToDenyRight;
      }
      protected set
      {
        this.componentsNotToDenyRight = value;
        this.RaisePropertyChanged(() => this.ComponentsNotToDenyRight);
      }
    }

    public BindingList<FocusProComponentItemViewModel> SelectedComponentsToDenyLeft
    {
      get
      {
        return this.selectedComponentsToDenyLeft;
      }
      protected set
      {
        this.selectedComponentsToDenyLeft = value;
        this.RaisePropertyChanged(() => this.SelectedComponentsToDenyLeft);
      }
    }

    public BindingList<FocusProComponentItemViewModel> SelectedComponentsNotToDenyRight
    {
      get
      {
        return this.selectedComponentsNotToDenyRight;
      }
      protected set
      {
        this.selectedComponentsNotToDenyRight = value;
        this.RaisePropertyChanged(() => this.SelectedComponentsNotToDenyRight);
      }
    }

    /// <summary>
    /// Only dataQuery and accessRightsManager are kept here and the rest go to the base class.
    /// Door-group lists and all four selection lists start empty, while the component lists wait
    /// for loading.
    /// </summary>
    public FocusProLostMediumWizardDetailViewModel(
      IFocusProElectronicComponentMassEditQuery dataQuery,
      IMediaManager mediaManager, IComponentsManager componentsManager,
      IAccessRightsManager accessRightsManager, ICommandBus commandBus,
      ICurrentUserManager currentUserManager, IUiServicesFacade uiServicesFacade,
      IInfoBarService infoBarService, IMessenger messenger, IPreventExitService preventExitService,
      ILogger logger)
      : base(mediaManager, componentsManager, commandBus, currentUserManager, uiServicesFacade, infoBarService, messenger, preventExitService, logger)
    {
      this.dataQuery = dataQuery;
      this.accessRightsManager = accessRightsManager;
      this.doorGroupsToDenyLeft = new BindingList<DoorGroupItem>();
      this.doorGroupsNotToDenyRight = new BindingList<DoorGroupItem>();
      this.selectedDoorGroupsToDenyLeft = new BindingList<DoorGroupItem>();
      this.selectedDoorGroupsNotToDenyRight = new BindingList<DoorGroupItem>();
      this.selectedComponentsToDenyLeft = new BindingList<FocusProComponentItemViewModel>();
      this.selectedComponentsNotToDenyRight = new BindingList<FocusProComponentItemViewModel>();

      // Left-moving commands check the right pane's selection and right-moving commands check the
      // left pane's.
      this.MoveDoorGroupToLeftCommand = new SafeRelayCommand(this.MoveSelectedDoorGroupsToLeft,
        () => this.SelectedDoorGroupsNotToDenyRight.Count > 0);

      this.MoveDoorGroupToRightCommand = new SafeRelayCommand(this.MoveSelectedDoorGroupsToRight,
        () => this.SelectedDoorGroupsToDenyLeft.Count > 0);

      this.MoveComponentToLeftCommand = new SafeRelayCommand(this.MoveSelectedComponentsToLeft,
        () => this.SelectedComponentsNotToDenyRight.Count > 0);

      this.MoveComponentToRightCommand = new SafeRelayCommand(this.MoveSelectedComponentsToRight,
        () => this.SelectedComponentsToDenyLeft.Count > 0);
    }

    /// <summary>
    /// Wraps the modified entities together with MediumIdToDeny into the FocusPro lost-medium
    /// request.
    /// </summary>
    protected override ComponentMassEditRequest CreateRequest(int lockingPlanId, string userName,
                                                              IEnumerable<EntityModificationsPackage> modifiedEntities)
    {
      return new FocusProLostMediumRequest(lockingPlanId, userName, this.MediumIdToDeny, modifiedEntities);
    }

    /// <summary>
    /// Order matters: the profiles must be read before either loader, and components must be loaded
    /// before door groups, because MakeDoorGroupDenied looks affected components up in the
    /// component lists. Exceptions are logged and shown in the info bar instead of propagating, so
    /// a failure in LoadDoorGroups is reported twice.
    /// </summary>
    protected override void OnDataLoading(int mediumIdToDeny)
    {
      try
      {
        this.currentMediumAccessProfiles = MediaManager.GetLostMediumWizardAccessProfilesInCurrentLockingPlanForMedia(mediumIdToDeny, false);
        LoadElectronicComponents(mediumIdToDeny);
        LoadDoorGroups();
      }
      catch (Exception e)
      {
        Logger.Error(e, "LoadData failed");
        this.InfoBar.SetError(MediaStrings.MediaGridLoadFailedInfoBarMessage);
      }
    }

    private void LoadElectronicComponents(int mediumIdToDeny)
    {
      List<FocusProMechatronicComponent> allElecComps = this.dataQuery.GetAllElectronicComponentsWithDetails(LockingPlanId).ToList();

      // Every component starts on the right; the loop below moves the ones the medium's profiles
      // allow.
      this.ComponentsNotToDenyRight =
        new BindingList<FocusProComponentItemViewModel>(
          allElecComps
            .Select(c =>
            {
              var vm = new FocusProComponentItemViewModel();
              vm.SetMechatronic(c);

              return vm;
            })
            .ToList()
        );
      this.ComponentsToDenyLeft = new BindingList<FocusProComponentItemViewModel>();

      // Example: profile P1 allows {3, 8} and P2 allows {8, 12}, and 12 is not in the locking
      // plan. With P1, components 3 and 8 move left. With P2, 8 is no longer on the right, so it
      // is not added twice, and 12 is skipped because no view model exists for it.
      foreach (var accessProfile in this.currentMediumAccessProfiles)
      {
        foreach (int cmpId in this.accessRightsManager.GetAllowedComponentIdsForAccessProfile(accessProfile.Id))
        {
          FocusProComponentItemViewModel elecComp =
            this.ComponentsNotToDenyRight.FirstOrDefault(cmp => cmp.Id == cmpId);

          if (elecComp != null)
          {
            elecComp.SetMediaToDeny(new[] { mediumIdToDeny });
            this.ComponentsNotToDenyRight.Remove(elecComp);
            this.ComponentsToDenyLeft.Add(elecComp);
            this.ItemsToEdit.Add(elecComp);
          }
        }
      }
    }

    private void LoadDoorGroups()
    {
      try
      {
        // Only door groups that have electronic components are offered, each wrapped in a
        // DoorGroupItem.
        List<DoorGroupItem> availableDoorGroups = this.ComponentsManager.GetDoorGroupsWithElectronicComponentForCurrentLockingPlan(false)
                                                      .Select(dg => new DoorGroupItem(dg, this.ComponentsManager))
                                                      .ToList();

        // Recreated before the loop because MakeDoorGroupDenied appends to this list.
        this.DoorGroupsToDenyLeft = new BindingList<DoorGroupItem>();

        foreach (var accessProfile in currentMediumAccessProfiles)
        {
          foreach (int groupId in this.accessRightsManager.GetAllowedDoorGroupIdsForAccessProfile(accessProfile.Id))
          {
            // Removing the match from availableDoorGroups means a group allowed by several
            // profiles is denied only once; whatever remains afterwards becomes the right pane.
            DoorGroupItem group = availableDoorGroups.FirstOrDefault(gr => gr.DoorGroup.Id == groupId);

            if (group != null)
            {
              availableDoorGroups.Remove(group);
              MakeDoorGroupDenied(group);
            }
          }
        }

        this.DoorGroupsNotToDenyRight = new BindingList<DoorGroupItem>(availableDoorGroups);
      }
      catch (Exception e)
      {
        Logger.Error(e, "LoadDoorGroups failed");
        this.InfoBar.SetError(MediaStrings.MediaGridLoadFailedInfoBarMessage);

        // Rethrown after reporting, so OnDataLoading's handler runs as well.
        throw;
      }
    }

    /// <summary>
    /// Gives each item a fresh single-element array holding MediumIdToDeny; calling this again on
    /// the same item sets the same value.
    /// </summary>
    private void SetDeniedMediaOnItems(IEnumerable<FocusProComponentItemViewModel> items)
    {
      foreach (var item in items)
        item.SetMediaToDeny(new[] { this.MediumIdToDeny });
    }

    /// <summary>
    /// Moves the selected right-side door groups to the left and pulls their components out of both
    /// component lists.
    /// </summary>
    private void MoveSelectedDoorGroupsToLeft()
    {
      using (new BindingListEventsPostponer<DoorGroupItem>(new List<BindingList<DoorGroupItem>> { this.doorGroupsNotToDenyRight, this.doorGroupsToDenyLeft }))
        using (new BindingListEventsPostponer<FocusProComponentItemViewModel>(new List<BindingList<FocusProComponentItemViewModel>> { this.ComponentsNotToDenyRight, this.ComponentsToDenyLeft }))
        {
          // Iterates a copy, so the selection can be cleared afterwards without disturbing the
          // loop.
          foreach (DoorGroupItem dg in this.SelectedDoorGroupsNotToDenyRight.ToList())
          {
            this.doorGroupsNotToDenyRight.Remove(dg);
            MakeDoorGroupDenied(dg);
          }

          this.SelectedDoorGroupsNotToDenyRight.Clear();
        }

      // Notifications for the component lists are raised again after the postponer scopes end,
      // since MakeDoorGroupDenied replaced both lists inside those scopes.
      RaisePropertyChanged(() => this.ComponentsNotToDenyRight);
      RaisePropertyChanged(() => this.ComponentsToDenyLeft);
    }

    /// <summary>
    /// Example: a group has components 5 and 7, with 5 on the right and 7 on the left. Afterwards
    /// neither appears in a component list, both are in ItemsToEdit exactly once, and every
    /// ItemsToEdit entry carries MediumIdToDeny.
    /// </summary>
    private void MakeDoorGroupDenied(DoorGroupItem doorGroupItem)
    {
      this.doorGroupsToDenyLeft.Add(doorGroupItem);

      var affectedComponents = new HashSet<FocusProComponentItemViewModel>();

      // A group whose ElectronicComponents is null affects no component but is still added to the
      // left pane.
      if (doorGroupItem.DoorGroup.ElectronicComponents != null)
      {
        foreach (var elecComp in doorGroupItem.DoorGroup.ElectronicComponents)
        {
          var availableComponent = this.ComponentsNotToDenyRight.FirstOrDefault(item => item.Id == elecComp.Id);
          // Components already placed individually on the left are also found, so they leave the
          // left list too.
          if (availableComponent == null)
            availableComponent = this.ComponentsToDenyLeft.FirstOrDefault(item => item.Id == elecComp.Id);

          if (availableComponent != null)
            affectedComponents.Add(availableComponent);
        }
      }

      // Changes are made on copies and then published as new BindingLists, which raises one
      // property notification per list rather than one per removal.
      var componentsNotToDenyRightList = new List<FocusProComponentItemViewModel>(this.ComponentsNotToDenyRight);
      var componentsToDenyLeftList = new List<FocusProComponentItemViewModel>(this.ComponentsToDenyLeft);

      foreach (var elecComp in affectedComponents)
      {
        // The Id check keeps ItemsToEdit free of duplicates when the component is already there,
        // for example from the initial load.
        if (this.ItemsToEdit.All(c => c.Id != elecComp.Id))
          this.ItemsToEdit.Add(elecComp);

        componentsNotToDenyRightList.Remove(elecComp);
        componentsToDenyLeftList.Remove(elecComp);
      }

      this.ComponentsNotToDenyRight = new BindingList<FocusProComponentItemViewModel>(componentsNotToDenyRightList);
      this.ComponentsToDenyLeft = new BindingList<FocusProComponentItemViewModel>(componentsToDenyLeftList);
      // Applied to all of ItemsToEdit, not only to the components affected here.
      SetDeniedMediaOnItems(this.ItemsToEdit);
    }

    private void MoveSelectedDoorGroupsToRight()
    {
      using (new BindingListEventsPostponer<DoorGroupItem>(new List<BindingList<DoorGroupItem>> { this.doorGroupsNotToDenyRight, this.doorGroupsToDenyLeft }))
        using (new BindingListEventsPostponer<FocusProComponentItemViewModel>(new List<BindingList<FocusProComponentItemViewModel>> { this.ComponentsNotToDenyRight, this.ComponentsToDenyLeft }))
        {
          foreach (DoorGroupItem dg in this.SelectedDoorGroupsToDenyLeft.ToList())
          {
            // The group leaves the left list before MakeDoorGroupAvailable runs, so the coverage
            // check there no longer counts it.
            this.doorGroupsToDenyLeft.Remove(dg);
            this.doorGroupsNotToDenyRight.Add(dg);
            MakeDoorGroupAvailable(dg);
          }

          this.SelectedDoorGroupsToDenyLeft.Clear();
        }

      RaisePropertyChanged(() => this.ComponentsNotToDenyRight);
      RaisePropertyChanged(() => this.ComponentsToDenyLeft);
    }

    /// <summary>
    /// Only components of the group that are currently in ItemsToEdit are considered for return to
    /// the right pane.
    /// </summary>
    private void MakeDoorGroupAvailable(DoorGroupItem doorGroupItem)
    {
      var affectedComponents = new HashSet<FocusProComponentItemViewModel>();

      if (doorGroupItem.DoorGroup.ElectronicComponents != null)
      {
        foreach (var elecComp in doorGroupItem.DoorGroup.ElectronicComponents)
        {
          var componentInList = this.ItemsToEdit.FirstOrDefault(item => item.Id == elecComp.Id);

          if (componentInList != null)
            affectedComponents.Add(componentInList);
        }
      }

      foreach (FocusProComponentItemViewModel elecComp in affectedComponents)
      {
        // A component stays denied while another left-side door group contains it, matched by its
        // Entity.ElectronicComponent object rather than by Id, or while it is in the left
        // component list. Example: component 5 belongs to groups A and B. Moving A right keeps 5
        // denied while B is still left; moving B later returns 5 to the right.
        if (!this.DoorGroupsToDenyLeft.Any(dg => dg.DoorGroup.ElectronicComponents != null && dg.DoorGroup.ElectronicComponents.Contains(elecComp.Entity.ElectronicComponent))
          && this.ComponentsToDenyLeft.All(c => c.Id != elecComp.Id))
        {
          this.ComponentsNotToDenyRight.Add(elecComp);
          this.ItemsToEdit.Remove(elecComp);
          // Reverted after leaving ItemsToEdit, the same way MoveSelectedComponentsToRight does
          // it.
          elecComp.RevertChanges();
        }
      }
    }

    /// <summary>
    /// Only the moved components are marked with MediumIdToDeny here. All four component lists,
    /// including both selections, are covered by the postponer scope.
    /// </summary>
    private void MoveSelectedComponentsToLeft()
    {
      using (new BindingListEventsPostponer<FocusProComponentItemViewModel>(new List<BindingList<FocusProComponentItemViewModel>>
                                                                         {
                                                                           this.ComponentsNotToDenyRight, this.ComponentsToDenyLeft,
                                                                           this.SelectedComponentsToDenyLeft, this.SelectedComponentsNotToDenyRight
                                                                         }))
      {
        List<FocusProComponentItemViewModel> componentsToMove = this.SelectedComponentsNotToDenyRight.ToList();

        foreach (FocusProComponentItemViewModel elecComp in componentsToMove)
        {
          this.ComponentsToDenyLeft.Add(elecComp);
          this.ComponentsNotToDenyRight.Remove(elecComp);
          this.ItemsToEdit.Add(elecComp);
        }

        this.SelectedComponentsNotToDenyRight.Clear();
        SetDeniedMediaOnItems(componentsToMove);
      }
    }

    /// <summary>
    /// Each selected left-side component returns to the right, leaves ItemsToEdit and is reverted;
    /// afterwards OnUnassigned receives the moved components as an array.
    /// </summary>
    private void MoveSelectedComponentsToRight()
    {
      using (new BindingListEventsPostponer<FocusProComponentItemViewModel>(new List<BindingList<FocusProComponentItemViewModel>>
                                                                         {
                                                                           this.ComponentsNotToDenyRight, this.ComponentsToDenyLeft,
                                                                           this.SelectedComponentsToDenyLeft, this.SelectedComponentsNotToDenyRight
                                                                         }))
      {
        // Snapshot taken before the selection is cleared, so OnUnassigned still receives the moved
        // items.
        List<FocusProComponentItemViewModel> movedComponents = this.SelectedComponentsToDenyLeft.ToList();
        foreach (FocusProComponentItemViewModel elecComp in movedComponents)
        {
          this.ComponentsNotToDenyRight.Add(elecComp);
          this.ComponentsToDenyLeft.Remove(elecComp);
          this.ItemsToEdit.Remove(elecComp);
          elecComp.RevertChanges();
        }

        this.SelectedComponentsToDenyLeft.Clear();
        this.OnUnassigned(movedComponents.ToArray());
      }
    }
  }
}
