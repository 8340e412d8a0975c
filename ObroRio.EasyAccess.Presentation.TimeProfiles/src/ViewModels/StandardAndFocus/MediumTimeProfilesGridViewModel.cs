/*
 * Shows the medium time profiles of the current locking plan in a grid and drives their create,
 * modify, delete, assign-medium and print-preview actions through shared shell commands. The
 * constructor binds those commands to this instance with selection and permission checks and
 * subscribes to dialog-closed messages; Cleanup undoes both. Create, modify and assign open modal
 * dialogs by message, and a closed dialog refreshes its row. Delete runs here: it checks every
 * selected profile before saving all deletions together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Presentation.Time.TimeProfiles;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.Utils;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.TimeProfiles.ViewModels.StandardAndFocus
{
  [PhilosophySpecific(Philosophy.Standard, Philosophy.Focus)]
  public sealed class MediumTimeProfilesGridViewModel : GridViewModelBase<MediumTimeProfileViewModel, MediumTimeProfile>
  {
    private readonly IMediaManager mediaManager;
    private readonly IUnitOfWorkService unitOfWork;
    private readonly IShellCommands shellCommands;
    private readonly IAccessProfileManager accessProfileManager;
    private readonly IJobManager jobManager;
    private readonly ICurrentUserManager currentUserManager;

    /// <summary>
    /// A double click runs the same shell command as Modify, so it also needs exactly one selected
    /// row.
    /// </summary>
    public override ICommand LeftMouseDoubleClickCommand
    {
      get
      {
        return this.shellCommands.ModifyMediumTimeProfileCommand;
      }
    }

    public MediumTimeProfilesGridViewModel(IMediaManager mediaManager, IUnitOfWorkService unitOfWork, IUiServicesFacade uiServices, IShellCommands shellCommands, IAccessProfileManager accessProfileManager, IJobManager jobManager, ICurrentUserManager currentUserManager, ILogger logger)
      : base(uiServices, shellCommands, logger)
    {
      if (mediaManager == null)
        throw new ArgumentNullException("mediaManager");
      if (unitOfWork == null)
        throw new ArgumentNullException("unitOfWork");
      if (shellCommands == null)
        throw new ArgumentNullException("shellCommands");
      if (accessProfileManager == null)
        throw new ArgumentNullException("accessProfileManager");
      if (jobManager == null)
        throw new ArgumentNullException("jobManager");

      this.mediaManager = mediaManager;
      this.unitOfWork = unitOfWork;
      this.shellCommands = shellCommands;
      this.accessProfileManager = accessProfileManager;
      this.jobManager = jobManager;
      this.currentUserManager = currentUserManager;

      IsBusy = false;

      // Each command pairs a selection check with a permission code passed to the current user
      // manager, and is enabled only when both are true.
      this.shellCommands.NewMediumTimeProfileCommand.RegisterCommand(new SafeRelayCommand(CreateTimeProfile, () => CreateTimeProfileCanExecute() && this.currentUserManager.CanExecute(6001)));
      this.shellCommands.ModifyMediumTimeProfileCommand.RegisterCommand(new SafeRelayCommand(ModifyTimeProfile, () => ModifyTimeProfileCanExecute()));
      this.shellCommands.DeleteMediumTimeProfileCommand.RegisterCommand(new SafeRelayCommand(DeleteTimeProfiles, () => DeleteTimeProfileCanExecute() && this.currentUserManager.CanExecute(6004)));
      this.shellCommands.MediumTimeProfileAssignMediumCommand.RegisterCommand(new SafeRelayCommand(AssignMedium, () => AssignMediumCanExecute() && this.currentUserManager.CanExecute(6017)));
      // GridPrintPreviewCommand is registered here and unregistered in Cleanup, like the
      // four profile commands.
      this.shellCommands.GridPrintPreviewCommand.RegisterCommand(new SafeRelayCommand(() => MessengerInstance.Send(new GridPrintPreviewMessage()), () => CanExecute() && this.currentUserManager.CanExecute(6006)));

      // The detail dialog, listened for under the base view model type, and the assign-medium
      // dialog both refresh their row when they close.
      MessengerInstance.Register<ModalDialogClosedMessage<Presentation.TimeProfiles.ViewModels.MediumTimeProfileViewModel>>(this, OnTimeProfileDetailClosed);
      MessengerInstance.Register<ModalDialogClosedMessage<MediumTimeProfileAssignMediumViewModel>>(this, MediumAssignDetailClosed);
    }

    /// <summary>
    /// This must run when the grid goes away; otherwise the shell commands and messages keep
    /// calling into this instance.
    /// </summary>
    public override void Cleanup()
    {
      base.Cleanup();
      this.shellCommands.NewMediumTimeProfileCommand.UnregisterCommand();
      this.shellCommands.ModifyMediumTimeProfileCommand.UnregisterCommand();
      this.shellCommands.DeleteMediumTimeProfileCommand.UnregisterCommand();
      this.shellCommands.MediumTimeProfileAssignMediumCommand.UnregisterCommand();
      this.shellCommands.GridPrintPreviewCommand.UnregisterCommand();

      MessengerInstance.Unregister(this);
    }

    private void MediumAssignDetailClosed(ModalDialogClosedMessage<MediumTimeProfileAssignMediumViewModel> closedMessage)
    {
      RefreshRow(closedMessage);
    }

    private void OnTimeProfileDetailClosed(ModalDialogClosedMessage<Presentation.TimeProfiles.ViewModels.MediumTimeProfileViewModel> closedMessage)
    {
      RefreshRow(closedMessage);
    }

    /// <summary>
    /// Wraps each profile from the media manager in a fresh view model through SetEntity; an empty
    /// plan yields an empty list.
    /// </summary>
    private IList<MediumTimeProfileViewModel> LoadTimeProfiles()
    {
      var mtpList = this.mediaManager.GetMediumTimeProfilesForCurrentLockingPlan();
      var vmList = new List<MediumTimeProfileViewModel>();

      foreach (var timeProfile in mtpList)
      {
        var vm = CreateEmptyViewModel();
        vm.SetEntity(timeProfile);

        vmList.Add(vm);
      }

      return vmList;
    }

    protected override MediumTimeProfileViewModel CreateEmptyViewModel()
    {
      // No ViewModelParameters are passed, so each view model gets the default null.
      return new MediumTimeProfileViewModel(this.mediaManager, this.unitOfWork, UiServices, this.accessProfileManager, this.jobManager, this.currentUserManager);
    }

    protected override IList<MediumTimeProfileViewModel> LoadData()
    {
      return LoadTimeProfiles();
    }

    protected override void OnDataLoadFailed(Exception e, int? idToFocus)
    {
      // Shows an error info bar whose retry view model carries the grid key
      // "MediumTimeProfilesGrid" and idToFocus.
      MessengerInstance.Send(OpenInfoBarMessage.CreateError("InfoBarMessageWithButton", new RetryRefreshViewModel("MediumTimeProfilesGrid", idToFocus, Logger) { Caption = TimeProfilesStrings.TimeProfilesLoadFailedInfoBarCaption, Message = TimeProfilesStrings.TimeProfilesLoadFailedInfoBarMessage, ActionText = TimeProfilesStrings.TimeProfilesLoadFailedInfoBarButtonText }));
    }

    private void CreateTimeProfile()
    {
      // The new view model is not added to Data here.
      var create = new OpenModalDialogMessage<MediumTimeProfileViewModel>("MediumTimeProfileDetail", CreateEmptyViewModel());
      MessengerInstance.Send(create);
    }

    private void ModifyTimeProfile()
    {
      // Single throws unless exactly one row is selected; ModifyTimeProfileCanExecute requires
      // that on the command path.
      var modify = new OpenModalDialogMessage<MediumTimeProfileViewModel>("MediumTimeProfileDetail", SelectedItems.Single());
      MessengerInstance.Send(modify);
    }

    private void DeleteTimeProfiles()
    {
      // Nothing happens unless the user answers Yes.
      if (UiServices.MessageBoxService.ShowMessage(TimeProfilesStrings.TimeProfileDeleteConfirmation, TimeProfilesStrings.TimeProfileDeleteConfirmationHeader, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
        return;

      // Copies the selection, because SelectedItems is cleared before the rows are removed.
      var profilesToDelete = SelectedItems.ToList();

      // Every profile is checked before any deletion. The first one that fails shows its errors,
      // one per line, and stops the method with nothing deleted. For example, if three profiles
      // are selected and the second fails, the first and third are kept too.
      foreach (var profileToDelete in profilesToDelete)
      {
        var canDeleteProfile = this.mediaManager.CanDeleteMediumTimeProfile(profileToDelete.Entity);
        if (!canDeleteProfile.IsValid)
        {
          var errors = string.Join(Environment.NewLine, canDeleteProfile.EntityValidationErrors);

          UiServices.MessageBoxService.ShowMessage(errors);
          return;
        }
      }

      // All deletions go out in one SaveChanges call. If deleting or saving throws, each selected
      // profile's entity is reverted and a failure message is shown instead of the success path.
      try
      {
        profilesToDelete.ForEach(tp => this.mediaManager.DeleteMediumTimeProfile(tp.Entity));
        this.unitOfWork.SaveChanges();
      }
      catch
      {
        profilesToDelete.ForEach(tp => this.mediaManager.RevertChanges(tp.Entity));
        UiServices.MessageBoxService.ShowMessage(TimeProfilesStrings.TimeProfileDeleteFailed);
        return;
      }

      // Rows leave the grid only after a successful save.
      SelectedItems.Clear();
      using (Data.PostponeEvents())
      {
        foreach (var profile in profilesToDelete)
        {
          Data.Remove(profile);
        }
      }
      UiServices.MessageBoxService.ShowMessage(TimeProfilesStrings.TimeProfileDeleteSuccess);
    }

    private void AssignMedium()
    {
      // The selected row's view model is what the assign-medium dialog receives.
      var viewModelParameters = SelectedItems.Single();
      MessengerInstance.Send(new OpenModalDialogMessage<MediumTimeProfileViewModel>("MediumTimeProfileAssignMediumDetail", viewModelParameters));
    }

    private bool CreateTimeProfileCanExecute()
    {
      return true;
    }

    private bool ModifyTimeProfileCanExecute()
    {
      return CanExecuteForSingleSelectedItem();
    }

    private bool DeleteTimeProfileCanExecute()
    {
      return CanExecuteForAllSelectedItems();
    }

    private bool AssignMediumCanExecute()
    {
      return CanExecuteForSingleSelectedItem();
    }

    protected override MediumTimeProfile GetEntity(int id)
    {
      // Loads a single profile, including its details, by id.
      return this.mediaManager.GetMediumTimeProfileIncludingDetails(id);
    }
  }
}
