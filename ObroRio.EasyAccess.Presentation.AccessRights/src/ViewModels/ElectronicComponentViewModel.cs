/*
 * Wraps a component and its entry point for display. A link click sends a message asking to open
 * the "ElectronicComponentsGrid" view with focus on this component's Id.
 */
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using System.Windows.Input;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.AccessRights.ViewModels {
  public class ElectronicComponentViewModel : ViewModelBase {
    private readonly ILogger logger;

    public ElectronicComponentViewModel(ElectronicComponent component, EntryPoint entryPoint, ILogger logger) {
      this.Component = component;
      this.EntryPoint = entryPoint;
      this.logger = logger;
      this.LinkClicked = new SafeRelayCommand(this.OnLinkClicked, this.logger);
    }

    public ElectronicComponent Component { get; }

    public EntryPoint EntryPoint { get; }

    public ICommand LinkClicked { get; }

    private void OnLinkClicked() {
      this.MessengerInstance.Send(
        new OpenViewWithFocusMessage("ElectronicComponentsGrid", this.Component.Id));
    }
  }
}
