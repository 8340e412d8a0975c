/*
 * Shows access profiles as rows in a grid and handles deleting them and expanding or collapsing
 * door group rows. LoadData wraps every profile returned by the access profile manager in a row
 * view model built by CreateEmptyViewModel. DeleteProfiles asks for confirmation, checks every
 * selected profile before deleting any, commits all deletions with one SaveChanges on the unit of
 * work, and reverts the profiles if that fails. When the detail or media assignment dialogs close,
 * a messenger registration refreshes the affected row.
 */
using DevExpress.Xpf.Grid;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Presentation.Access;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model.AccessProfiles;
using ObroRio.EasyAccess.Data.WriteStore;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.Utils;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.AccessProfiles.ViewModels
{
  public  class AccessProfilesGridViewModelBase : GridViewModelBase<AccessProfileGridRowViewModel, AccessProfile>
  {
    private readonly IAccessProfileManager accessProfileManager;
    private readonly IEntryPointsManager entryPointManager;
    private readonly IComponentsManager componentsManager;
    private readonly IMediaManager mediaManager;
    private readonly ICurrentUserManager currentUserManager;
    private readonly IUnitOfWorkService unitOfWork;
    private readonly IHierarchyLogic hierarchyLogic;
    private readonly ICommandBus commandBus;
    private readonly SafeRelayCommand<RowAllowEventArgs> expandDoorGroupRowCommand;
    private readonly SafeRelayCommand<RowAllowEventArgs> collapseDoorGroupRowCommand;
    private readonly IDatesValidator datesValidator;

    /// <summary>
    /// Gives derived grids read access to the current user manager passed to the constructor.
    /// </summary>
    protected ICurrentUserManager CurrentUserManager
    {
      get
      {
        return this.currentUserManager;
      }
    }

    /// <summary>
    /// Overrides the base command with null, so this grid binds no action to a double-click.
    /// </summary>
    public override ICommand LeftMouseDoubleClickCommand
    {
      get
      {
        return (ICommand) null;
      }
    }

    public ICommand ExpandDoorGroupRowCommand
    {
      get
      {
        return (ICommand) this.expandDoorGroupRowCommand;
      }
    }

    public ICommand CollapseDoorGroupRowCommand
    {
      get
      {
        return (ICommand) this.collapseDoorGroupRowCommand;
      }
    }

    /// <summary>
    /// Throws ArgumentNullException if the profile, entry point, component or media manager, the
    /// unit of work or the logger is null. The remaining dependencies are stored as given.
    /// </summary>
    public AccessProfilesGridViewModelBase(IAccessProfileManager accessProfileManager, IEntryPointsManager entryPointManager, IComponentsManager componentsManager, IMediaManager mediaManager, ICurrentUserManager currentUserManager, IUnitOfWorkService unitOfWork, IUiServicesFacade uiServices, IHierarchyLogic hierarchyLogic, ILogger logger, IDatesValidator datesValidator, ICommandBus commandBus, IShellCommands shellCommands)
      : base(uiServices, shellCommands, logger)
    {
      if (accessProfileManager == null)
        throw new ArgumentNullException("accessProfileManager");
      if (entryPointManager == null)
        throw new ArgumentNullException("entryPointManager");
      if (componentsManager == null)
        throw new ArgumentNullException("componentsManager");
      if (mediaManager == null)
        throw new ArgumentNullException("mediaManager");
      if (unitOfWork == null)
        throw new ArgumentNullException("unitOfWork");
      if (logger == null)
        throw new ArgumentNullException("logger");
      this.accessProfileManager = accessProfileManager;
      this.entryPointManager = entryPointManager;
      this.componentsManager = componentsManager;
      this.currentUserManager = currentUserManager;
      this.mediaManager = mediaManager;
      this.unitOfWork = unitOfWork;
      this.commandBus = commandBus;
      this.datesValidator = datesValidator;
      this.hierarchyLogic = hierarchyLogic;
      // Both row commands take the grid's RowAllowEventArgs and are given the logger.
      this.expandDoorGroupRowCommand = new SafeRelayCommand<RowAllowEventArgs>(new Action<RowAllowEventArgs>(this.OnExpandDoorGroupRow), this.Logger);
      this.collapseDoorGroupRowCommand = new SafeRelayCommand<RowAllowEventArgs>(new Action<RowAllowEventArgs>(this.OnCollapseDoorGroupRow), this.Logger);
      // The registrations are tied to this instance. Closing either dialog type refreshes the
      // matching grid row through RefreshRow.
      this.MessengerInstance.Register<ModalDialogClosedMessage<AccessProfileViewModelForDetail>>((object) this, new Action<ModalDialogClosedMessage<AccessProfileViewModelForDetail>>(this.MediaDetailClosed));
      this.MessengerInstance.Register<ModalDialogClosedMessage<AccessProfileAssignMediaViewModel>>((object) this, new Action<ModalDialogClosedMessage<AccessProfileAssignMediaViewModel>>(this.MediaAssignDetailClosed));
    }

    /// <summary>
    /// Every row shares the managers, services and logger this grid holds. LoadData calls this once
    /// per loaded profile.
    /// </summary>
    protected override AccessProfileGridRowViewModel CreateEmptyViewModel()
    {
      return new AccessProfileGridRowViewModel(this.accessProfileManager, this.entryPointManager, this.componentsManager, this.UiServices, this.mediaManager, this.currentUserManager, this.hierarchyLogic, this.Logger);
    }

    protected AccessProfileViewModelForDetail CreateEmptyDetailViewModel()
    {
      return new AccessProfileViewModelForDetail(this.accessProfileManager, this.entryPointManager, this.componentsManager, this.unitOfWork, this.UiServices, this.currentUserManager, this.datesValidator, this.commandBus, this.Logger, null);
    }

    protected void DeleteProfiles()
    {
      // Any answer other than Yes leaves the profiles untouched.
      if (this.UiServices.MessageBoxService.ShowMessage(AccessProfileStrings.AccessProfileDeleteConfirmation, AccessProfileStrings.AccessProfileDeleteConfirmationHeader, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
        return;
      // Snapshots the selection, because SelectedItems is cleared and rows are removed from Data
      // later in this method.
      System.Collections.Generic.List<AccessProfileGridRowViewModel> list = this.SelectedItems.ToList<AccessProfileGridRowViewModel>();
      // Checks every selected profile before any deletion starts. The first invalid one shows its
      // errors joined by newlines and ends the method. For example, if the second of three
      // selected profiles fails the check, none of the three is deleted.
      foreach (AccessProfileGridRowViewModel rowViewModel in list)
      {
        ValidationResult<AccessProfile> accessProfile = this.accessProfileManager.CanDeleteAccessProfile(rowViewModel.Entity);
        if (!accessProfile.IsValid)
        {
          string message = string.Join(Environment.NewLine, (System.Collections.Generic.IEnumerable<string>) accessProfile.EntityValidationErrors);
          this.UiServices.MessageBoxService.ShowMessage(message);
          return;
        }
      }
      try
      {
        // Queues a delete for each profile, then commits them together with one SaveChanges. If
        // either step throws, every selected profile is reverted, not only the ones already
        // queued. The user sees a failure message and the grid rows are kept.
        list.ForEach((System.Action<AccessProfileGridRowViewModel>) (ap => this.accessProfileManager.DeleteAccessProfile(ap.Id)));
        this.unitOfWork.SaveChanges();
      }
      catch (Exception ex)
      {
        this.Logger.Warn(ex, "Access profile delete failed.");
        list.ForEach((System.Action<AccessProfileGridRowViewModel>) (ap => this.accessProfileManager.RevertChanges((object) ap.Entity)));
        this.UiServices.MessageBoxService.ShowMessage(AccessProfileStrings.AccessProfileDeleteFailed);
        return;
      }
      // Runs only after a successful save. The selection is cleared before the rows it refers to
      // are removed from Data.
      this.SelectedItems.Clear();
      // The rows are removed inside the scope returned by PostponeEvents, which is disposed when
      // the loop ends.
      using (this.Data.PostponeEvents<AccessProfileGridRowViewModel>())
      {
        foreach (AccessProfileGridRowViewModel rowViewModel in list)
          this.Data.Remove(rowViewModel);
      }
      this.UiServices.MessageBoxService.ShowMessage(AccessProfileStrings.AccessProfileDeleteSuccess);
    }

    /// <summary>
    /// Sets IsBusy before asking the row to expand its details. The callback passed to
    /// ExpandDetails clears it again. The row is cast with as, so it must be a
    /// DoorGroupItemWithDetails.
    /// </summary>
    private void OnExpandDoorGroupRow(RowAllowEventArgs args)
    {
      DoorGroupItemWithDetails doorGroupItemWithDetails = args.Row as DoorGroupItemWithDetails;
      this.IsBusy = true;
      doorGroupItemWithDetails.ExpandDetails(args, (System.Action) (() => this.IsBusy = false));
    }

    /// <summary>
    /// Unlike expanding, collapsing does not touch IsBusy.
    /// </summary>
    private void OnCollapseDoorGroupRow(RowAllowEventArgs args)
    {
      (args.Row as DoorGroupItemWithDetails).CollapseDetails(args);
    }

    /// <summary>
    /// Runs when the profile detail dialog closes and refreshes its row through the shared
    /// RefreshRow helper.
    /// </summary>
    private void MediaDetailClosed(ModalDialogClosedMessage<AccessProfileViewModelForDetail> closedMessage)
    {
      this.RefreshRow<AccessProfileViewModelForDetail>(closedMessage);
    }

    /// <summary>
    /// Does the same for the media assignment dialog.
    /// </summary>
    private void MediaAssignDetailClosed(ModalDialogClosedMessage<AccessProfileAssignMediaViewModel> closedMessage)
    {
      this.RefreshRow<AccessProfileAssignMediaViewModel>(closedMessage);
    }

    /// <summary>
    /// Makes one row view model per profile, in the order the manager returns them. An empty result
    /// gives an empty list.
    /// </summary>
    protected override System.Collections.Generic.IList<AccessProfileGridRowViewModel> LoadData()
    {
      System.Collections.Generic.List<AccessProfileGridRowViewModel> viewModels = new System.Collections.Generic.List<AccessProfileGridRowViewModel>();
      this.accessProfileManager.GetAllForLockingPlanWithMediumTimeProfile().ToList<AccessProfile>().ForEach((System.Action<AccessProfile>) (profile =>
     {
       AccessProfileGridRowViewModel rowViewModel = this.CreateEmptyViewModel();
       rowViewModel.SetEntity(profile);
       viewModels.Add(rowViewModel);
     }));
      return (System.Collections.Generic.IList<AccessProfileGridRowViewModel>) viewModels;
    }

    /// <summary>
    /// Sends an error info bar instead of throwing. Its retry view model carries the grid key
    /// "AccessProfilesGrid" and the id to focus, so a retry can reload this grid and restore that
    /// row.
    /// </summary>
    protected override void OnDataLoadFailed(Exception e, int? idToFocus)
    {
      this.MessengerInstance.Send<OpenInfoBarMessage>(OpenInfoBarMessage.CreateError("InfoBarMessageWithButton", (object) new RetryRefreshViewModel("AccessProfilesGrid", idToFocus, this.Logger)
      {
        Caption = AccessProfileStrings.AccessRightProfilesLoadFailedInfoBarCaption,
        Message = AccessProfileStrings.AccessRightProfilesLoadFailedInfoBarMessage,
        ActionText = AccessProfileStrings.AccessRightProfilesGridLoadFailedInfoBarButtonText
      }));
    }

    /// <summary>
    /// Loads one profile with its details by id, through GetAccessProfileWithDetails.
    /// </summary>
    protected override AccessProfile GetEntity(int id)
    {
      return this.accessProfileManager.GetAccessProfileWithDetails(id);
    }
  }
}
