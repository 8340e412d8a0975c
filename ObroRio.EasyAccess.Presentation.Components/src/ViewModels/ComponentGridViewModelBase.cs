/*
 * Grid base for component rows that refreshes a row after its detail dialog closes. The closed
 * message's view model Id selects the row in Data. That row first raises change notification for
 * all of its properties and then reloads itself through RefreshRowAsync. An Id with no matching
 * row is ignored.
 */
using System.Linq;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Components.ViewModels
{
  public abstract class ComponentGridViewModelBase<TViewModel> : GridViewModelBase<TViewModel>
    where TViewModel : ComponentGridRowViewModelBase, IViewModelWithDetails
  {
    protected ComponentGridViewModelBase(IUiServicesFacade uiServices, IShellCommands shellCommands, ILogger logger)
      : base(uiServices, shellCommands, logger)
    {
    }

    protected override void OnDetailClosed(ModalDialogClosedMessage<TViewModel> closedMessage)
    {
      RefreshRowByEntityId(closedMessage.Parameters.Id);
    }

    protected override async void RefreshRowByEntityId(int entityId)
    {
      // With duplicate Ids only the first matching row is refreshed.
      var dataRow = Data.FirstOrDefault(m => m.Id == entityId);

      if (dataRow != null)
      {
        dataRow.RaisePropertyChanged();
        await dataRow.RefreshRowAsync();
      }
    }
  }
}
