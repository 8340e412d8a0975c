/*
 * Component view model that manages which standard electronic media are allowed on the component.
 * It holds four binding lists: the pool of available media, the media already assigned, and the
 * user's current selection in each of the two. Two commands move the selected items between the
 * pool and the assigned list. Each move also adds the medium to or removes it from the
 * component-owned access profile of Entity, and records the matching job reference change through
 * JobTriggeringHandler. A command is enabled only when its source selection is not empty and the
 * user has edit permission.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.Model.AccessProfiles;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.WriteStore;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Utils;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Components.ViewModels
{
  public abstract class FocusAndStandardElectronicComponentViewModel : ElectronicComponentViewModel,
    IFocusAndStandardElectronicComponentViewModel
  {
    private readonly ICurrentUserManager currentUserManager;
    private BindingList<MediumItemViewModel> allAvailableElectronicMediumList;
    private BindingList<MediumItemViewModel> selectedAllAvailableElectronicMediumList;
    private BindingList<MediumItemViewModel> assignedAvailableElectronicMediumList;
    private BindingList<MediumItemViewModel> selectedAssignedAvailableElectronicMediumList;
    private SafeRelayCommand makeElectronicMediumAvailableForComponentCommand;
    private SafeRelayCommand unassignAvailableElectronicMediumCommand;

    protected FocusAndStandardElectronicComponentViewModel(
      IComponentsManager componentsManager,
      IJobManager jobManager,
      IMediaManager mediaManager,
      ICurrentUserManager currentUserManager,
      IUnitOfWorkService unitOfWork,
      IUiServicesFacade uiServices,
      IDatesValidator datesValidator,
      ILogger logger,
      ICommandBus commandBus,
      ViewModelParameters viewModelParameters = null)
      : base(
        componentsManager,
        jobManager,
        mediaManager,
        currentUserManager,
        unitOfWork,
        uiServices,
        datesValidator,
        logger,
        commandBus,
        viewModelParameters)
    {
      this.currentUserManager = currentUserManager;
      // The lists start empty rather than null, so the command predicates can read Count before
      // any data is loaded.
      allAvailableElectronicMediumList = new BindingList<MediumItemViewModel>();
      assignedAvailableElectronicMediumList = new BindingList<MediumItemViewModel>();
      selectedAllAvailableElectronicMediumList = new BindingList<MediumItemViewModel>();
      selectedAssignedAvailableElectronicMediumList = new BindingList<MediumItemViewModel>();
    }

    /// <summary>
    /// Set raises change notification only when the whole list is replaced; adding or removing
    /// items is reported through the BindingList's own events.
    /// </summary>
    public BindingList<MediumItemViewModel> AllAvailableElectronicMediumList
    {
      get { return allAvailableElectronicMediumList; }
      set { Set(() => AllAvailableElectronicMediumList, ref allAvailableElectronicMediumList, value); }
    }

    public BindingList<MediumItemViewModel> AssignedAvailableElectronicMediumList
    {
      get { return assignedAvailableElectronicMediumList; }
      set { Set(() => AssignedAvailableElectronicMediumList, ref assignedAvailableElectronicMediumList, value); }
    }

    public BindingList<MediumItemViewModel> SelectedAllAvailableElectronicMediumList
    {
      get { return selectedAllAvailableElectronicMediumList; }
      set { Set(() => SelectedAllAvailableElectronicMediumList, ref selectedAllAvailableElectronicMediumList, value); }
    }

    public BindingList<MediumItemViewModel> SelectedAssignedAvailableElectronicMediumList
    {
      get { return selectedAssignedAvailableElectronicMediumList; }
      set
      {
        Set(() => SelectedAssignedAvailableElectronicMediumList, ref selectedAssignedAvailableElectronicMediumList,
          value);
      }
    }

    /// <summary>
    /// Created once on first read. CanExecute needs at least one selected item in the pool and
    /// HasEditPermission.
    /// </summary>
    public ICommand MakeElectronicMediumAvailableForComponentCommand
    {
      get
      {
        return makeElectronicMediumAvailableForComponentCommand ??
               (makeElectronicMediumAvailableForComponentCommand = new SafeRelayCommand(
                 MakeElectronicMediumAvailableForCommponent,
                 () => SelectedAllAvailableElectronicMediumList.Count > 0 && HasEditPermission));
      }
    }

    /// <summary>
    /// Mirror of the command above, driven by the selection in the assigned list.
    /// </summary>
    public ICommand UnassignAvailableElectronicMediumCommand
    {
      get
      {
        return unassignAvailableElectronicMediumCommand ??
               (unassignAvailableElectronicMediumCommand = new SafeRelayCommand(
                 UnassignAvailableElectronicMedium,
                 () => SelectedAssignedAvailableElectronicMediumList.Count > 0 && HasEditPermission));
      }
    }

    private void MakeElectronicMediumAvailableForCommponent()
    {
      // Both lists that the loop changes are passed to BindingListEventsPostponer for the length
      // of the using block.
      var collections = new List<BindingList<MediumItemViewModel>>();
      collections.Add(allAvailableElectronicMediumList);
      collections.Add(assignedAvailableElectronicMediumList);

      using (new BindingListEventsPostponer<MediumItemViewModel>(collections))
      {
        // The loop runs over a copy of the selection, so a change to the selection list during the
        // loop cannot break the enumeration. For example, with three media selected, all three are
        // added to the profile and moved to the assigned list.
        foreach (var mediumViewModel in SelectedAllAvailableElectronicMediumList.ToList())
        {
          // The access profile is updated before the item moves between the lists.
          AddAllowedMedium(mediumViewModel.ElectronicMedium as StandardUseElectronicMedium);
          allAvailableElectronicMediumList.Remove(mediumViewModel);
          assignedAvailableElectronicMediumList.Add(mediumViewModel);
        }
      }

      // Clearing the selection makes CanExecute false until the user selects again.
      SelectedAllAvailableElectronicMediumList.Clear();
    }

    private void UnassignAvailableElectronicMedium()
    {
      var collections = new List<BindingList<MediumItemViewModel>>();
      collections.Add(allAvailableElectronicMediumList);
      collections.Add(assignedAvailableElectronicMediumList);

      using (new BindingListEventsPostponer<MediumItemViewModel>(collections))
      {
        foreach (var mediumViewModel in SelectedAssignedAvailableElectronicMediumList.ToList())
        {
          // The medium is removed from the access profile before the item returns to the pool.
          RemoveAllowedMedium(mediumViewModel.ElectronicMedium as StandardUseElectronicMedium);
          assignedAvailableElectronicMediumList.Remove(mediumViewModel);
          allAvailableElectronicMediumList.Add(mediumViewModel);
        }
      }

      SelectedAssignedAvailableElectronicMediumList.Clear();
    }

    /// <summary>
    /// Single throws unless exactly one of the entity's allowed access profiles is owned by the
    /// component. The medium is added to that profile, and the addition is recorded by medium Id
    /// against the profile's AssignedMedia reference.
    /// </summary>
    public void AddAllowedMedium(StandardUseElectronicMedium electronicMedium)
    {
      var standardAccessProfile =
        Entity.AllowedAccessProfiles.Single(ap => ap.OwnerTypeId == AccessProfileOwnerType.Component);
      standardAccessProfile.AssignedMedia.Add(electronicMedium);
      JobTriggeringHandler.AddJobReferenceModification(standardAccessProfile, ap => ap.AssignedMedia, ((Medium)electronicMedium).Id);
    }

    /// <summary>
    /// Same lookup and the same Single rule as AddAllowedMedium. The medium is removed from the
    /// profile, and the removal is recorded by medium Id.
    /// </summary>
    public void RemoveAllowedMedium(StandardUseElectronicMedium electronicMedium)
    {
      var standardAccessProfile =
        Entity.AllowedAccessProfiles.Single(ap => ap.OwnerTypeId == AccessProfileOwnerType.Component);
      standardAccessProfile.AssignedMedia.Remove(electronicMedium);
      JobTriggeringHandler.RemoveJobReferenceModification(standardAccessProfile, ap => ap.AssignedMedia, ((Medium)electronicMedium).Id);
    }
  }
}
