/*
 * Dialog view model for editing a hierarchy tree. Its commands pass node creation, branch
 * deletion, loading and saving on to EntityViewModel, and results are shown in the info bar.
 * Saving validates first: a failed validation shows the error and stops. Otherwise EndEditAsync
 * runs with EndEditCallback. On success the callback clears the info bar and sends a closed
 * message carrying the edited view model. On failure it shows an error chosen by the exception
 * type and disables saving. A DisableVisualizationHierarchyMessage disables saving as well.
 */
using System;
using System.Data.Entity.Infrastructure;
using ObroRio.EasyAccess.Common.Core.Exceptions;
using System.Windows.Input;
using ObroRio.EasyAccess.Common.Localization.Presentation.Common;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Components.ViewModels
{
  public class HierarchyEditViewModel : ViewModelBase
  {
    private readonly IInfoBarService infobarService;
    private readonly ILogger logger;
    /// <summary>
    /// EntityViewModel must be set before LoadData is called or any command runs, because each of
    /// them dereferences it.
    /// </summary>
    public HierarchyViewModel EntityViewModel { get; set; }

    public SafeRelayCommand SaveCommand { get; private set; }

    public ICommand CancelEditingCommand { get; private set; }

    public ICommand CreateNewSiblingForSelectedNode { get; private set; }

    public ICommand CreateNewChildForSelectedNode { get; private set; }

    public ICommand DeleteSelectedHierarchyBranch { get; private set; }

    /// <summary>
    /// Every assignment in this class sets canSave to false, so once saving is disabled it stays
    /// disabled for this instance.
    /// </summary>
    private bool canSave = true;

    public IInfoBarService InfoBar
    {
      get { return infobarService; }
    }

    public HierarchyEditViewModel(IInfoBarService infobarService, ILogger logger)
    {
      this.infobarService = infobarService;
      this.logger = logger;
      // SaveCommand is the only command here with a CanExecute predicate. It is typed as
      // SafeRelayCommand so the callback can call RaiseCanExecuteChanged on it.
      SaveCommand = new SafeRelayCommand(SaveCommandExecute, SaveCommandCanExecute);
      CancelEditingCommand = new SafeRelayCommand(CancelCommandExecute, this.logger);
      CreateNewSiblingForSelectedNode = new SafeRelayCommand(CreateNewSiblingForSelectedNodeExecute, this.logger);
      CreateNewChildForSelectedNode = new SafeRelayCommand(CreateNewChildForSelectedNodeExecute, this.logger);
      DeleteSelectedHierarchyBranch = new SafeRelayCommand(DeleteSelectedHierarchyBranchExecute, this.logger);
      MessengerInstance.Register<DisableVisualizationHierarchyMessage>(this, DisableHierarchyNavigation );
    }

    private void DisableHierarchyNavigation(DisableVisualizationHierarchyMessage msg )
    {

       canSave = false;

    }

    private void DeleteSelectedHierarchyBranchExecute()
    {
      EntityViewModel.DeleteSelectedHierarchyBranchAsync();
    }

    private void CreateNewChildForSelectedNodeExecute()
    {
      EntityViewModel.CreateNewChildOnSelectedNode();
    }

    private void CreateNewSiblingForSelectedNodeExecute()
    {
      EntityViewModel.CreateNewSiblingForSelectedNode();
    }

    private void SaveCommandExecute()
    {
      // A failed validation shows EntityViewModel.Error and skips the save entirely.
      if(!EntityViewModel.Validate())
      {
        SetError(EntityViewModel.Error);
        return;
      }

      EntityViewModel.EndEditAsync(EndEditCallback);
    }

    private bool SaveCommandCanExecute()
    {
      return canSave;
    }

    private void CancelCommandExecute()
    {
      // Cancelling sends the plain close message, which carries no view model, unlike a successful
      // save.
      MessengerInstance.Send(new ModalDialogClosedMessage());
    }

    public void SetError(string message)
    {
      infobarService.SetError(message);
    }

    public void SetWarning(string message)
    {
      infobarService.SetWarning(message);
    }

    public void ClearInfoBar()
    {
      infobarService.ClearInfoBar();
    }

    public void LoadData()
    {
      EntityViewModel.LoadDataAsync();
    }

    /// <summary>
    /// A null exception means the save succeeded.
    /// </summary>
    private void EndEditCallback(Exception exception)
    {
      if(exception == null)
      {
        ClearInfoBar();
        logger.Debug("Saving changes on {0}", typeof(Hierarchy));
        SendCloseMessageOnSave();
      }
      else
      {
        // The checks run from most specific to most general: a locking plan error, then a
        // concurrency conflict, then any other failure. Each branch shows its own message, logs
        // it, turns saving off and raises CanExecuteChanged so the save button is disabled.
        var lockingPlanEditException = exception as LockingPlanEditException;

        if(lockingPlanEditException != null)
        {
          SetError(CommonStrings.ErrorLockingPlanNotEditable);
          logger.Error(lockingPlanEditException, "Locking plan not editable error while saving entity {0} failed", typeof(Hierarchy));

          canSave = false;
          SaveCommand.RaiseCanExecuteChanged();
        }
        else
        {
          if(exception is DbUpdateConcurrencyException)
          {
            SetError(CommonStrings.ErrorConcurencySaveEntity);
            logger.Error(exception, "Concurrency error while saving entity {0}", typeof(Hierarchy));
            canSave = false;
            SaveCommand.RaiseCanExecuteChanged();
          }
          else
          {
            SetError(CommonStrings.ErrorSaveEntity);
            logger.Error(exception, "Saving entity {0}", typeof(Hierarchy));
            canSave = false;
            SaveCommand.RaiseCanExecuteChanged();
          }
        }
      }
    }

    /// <summary>
    /// Virtual so that subclasses can send a different close message after a successful save.
    /// </summary>
    protected virtual void SendCloseMessageOnSave()
    {
      MessengerInstance.Send(new ModalDialogClosedMessage<HierarchyViewModel>(EntityViewModel));
    }
  }
}
