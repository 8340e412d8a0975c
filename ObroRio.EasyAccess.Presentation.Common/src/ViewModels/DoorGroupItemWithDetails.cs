/*
 * A door group row that loads its electronic components on demand when it is expanded.
 * ExpandDetails and RefreshExpandedDetails both lead to LoadDetailsAsync. That method sets IsBusy,
 * runs LoadDetails through the dispatcher service, and on success replaces ElectronicComponents
 * and marks the row expanded. While IsBusy is set, expand, refresh and collapse requests are
 * refused through ExpandHelper.RefuseExpandAction. CollapseDetails drops the loaded list, so the
 * next expand loads it again.
 */
using System.Collections.ObjectModel;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Data.Model.Components;
using System.Windows;
using System.Collections.Generic;
using System;
using ObroRio.EasyAccess.Data.Model;
using DevExpress.Xpf.Grid;
using ObroRio.EasyAccess.Presentation.Common.Helpers;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Common.Localization.Presentation.Components.DoorGroup;
using System.Linq;
namespace ObroRio.EasyAccess.Presentation.Common.ViewModels
{
  public class DoorGroupItemWithDetails : DoorGroupItem, IViewModelWithDetails, IViewModelBase
  {
    private readonly IUiServicesFacade uiServicesFacade;
    private ObservableCollection<ElectronicComponentItem> electronicComponents;

    /// <summary>
    /// The private setter raises no change notification; the flag only gates refresh and is set by
    /// the load callbacks and by collapse.
    /// </summary>
    public bool IsExpanded { get; private set; }

    public ObservableCollection<ElectronicComponentItem> ElectronicComponents
    {
      get
      {
        return this.electronicComponents;
      }
      set
      {
        // Compares references, so assigning the same collection instance raises no notification,
        // while a new instance always does.
        if (this.electronicComponents == value)
          return;
        this.electronicComponents = value;
        this.RaisePropertyChanged(() => this.ElectronicComponents);
      }
    }

    public DoorGroupItemWithDetails(DoorGroup doorGroup, IComponentsManager componentsManager, IUiServicesFacade uiServicesFacade)
      : base(doorGroup, componentsManager)
    {
      if (componentsManager == null)
        throw new ArgumentNullException(nameof(componentsManager));
      if (uiServicesFacade == null)
        throw new ArgumentNullException(nameof(uiServicesFacade));
      this.uiServicesFacade = uiServicesFacade;
    }

    private void LoadDetailsAsync(Action doneCallback = null)
    {
      IsBusy = true;
      // IsBusy is set before the work is queued, so a second expand or refresh that arrives during
      // the load is refused. doneCallback is handed to the dispatcher service and is not called
      // directly here.
      uiServicesFacade.DispatcherService.RunAsyncAndContinue(
          LoadDetails,
          loadedData =>
          {
            InitalizeElectronicComponents(loadedData);
            IsExpanded = true;
            IsBusy = false;
          },
          OnLoadDetailFailed,
          doneCallback);
    }

    private void InitalizeElectronicComponents(IEnumerable<Tuple<ElectronicComponent, EntryPoint>> eleComEntryPointTuple)
    {
      // Each tuple becomes one ElectronicComponentItem paired with its entry point, with both
      // source flags set to false.
      ElectronicComponents = new ObservableCollection<ElectronicComponentItem>(
          eleComEntryPointTuple.Select(ecEp => new ElectronicComponentItem(ecEp.Item1, ComponentsManager, ecEp.Item2, isFromComponent: false, isFromMedium: false)));
    }

    private IEnumerable<Tuple<ElectronicComponent, EntryPoint>> LoadDetails()
    {
      // The true argument is passed through to the components manager unchanged, and Id comes from
      // the base row.
      return ComponentsManager.GetElectronicComponentsWithDetailsInCurrentLockingPlanForDoorGroup(Id, true);
    }

    private void OnLoadDetailFailed(Exception e)
    {
      IsBusy = false;
      // The row is marked expanded even when the load fails, so a later RefreshExpandedDetails,
      // which requires IsExpanded, can retry the load.
      IsExpanded = true;
      MessengerInstance.Send(
          OpenInfoBarMessage.CreateError(DoorGroupsStrings.DoorGroupDetailsLoadFailedInfoBarMessage));
    }

    public void ExpandDetails(RowAllowEventArgs args = null, Action doneCallback = null)
    {
      if (IsBusy)
      {
        ExpandHelper.RefuseExpandAction(args, doneCallback);
        return;
      }
      // args is null when the expand comes from code rather than from the grid, and in that case
      // the grid flags are skipped.
      if (args != null)
      {
        args.Allow = true;
        args.Handled = true;
      }
      LoadDetailsAsync(doneCallback);
    }

    public void RefreshExpandedDetails(Action doneCallback = null)
    {
      // Refresh does nothing for collapsed or busy rows. The refusal still signals doneCallback through
      // ExpandHelper.
      if (!IsExpanded || IsBusy)
      {
        ExpandHelper.RefuseExpandAction(null, doneCallback);
        return;
      }
      LoadDetailsAsync(doneCallback);
    }

    public void CollapseDetails(RowAllowEventArgs args)
    {
      if (IsBusy)
      {
        ExpandHelper.RefuseExpandAction(args, null);
        return;
      }
      // Clearing the list releases the loaded items and raises a change notification for the
      // property.
      ElectronicComponents = null;
      IsExpanded = false;
      args.Allow = true;
      args.Handled = true;
    }
  }
}
