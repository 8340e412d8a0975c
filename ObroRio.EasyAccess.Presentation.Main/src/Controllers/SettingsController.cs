/*
 * Controller for the Settings backstage tab. MainWindowController resolves it as "Settings" and
 * lists its view first, but only if the user may run OpenSettingsTab.
 */
using ObroRio.EasyAccess.Presentation.Common.Controllers;
using ObroRio.EasyAccess.Presentation.Common.Modularity;
using Autofac;
using System.ComponentModel;

namespace ObroRio.EasyAccess.Presentation.Main.Controllers
{
  public class SettingsController : ControllerBase
  {
    public SettingsController(ISameScopeManager lifetimeScope) :
      base(lifetimeScope)
    {
    }

    public override string ServiceName
    {
      get { return "Settings"; }
    }

    protected override bool NoTracking
    {
      get { return false; }
    }

    /// <summary>
    /// Empty, so preparation adds nothing for this tab.
    /// </summary>
    protected override void PrepareViewModel(ILifetimeScope lifetimeScope, INotifyPropertyChanged viewModel, object initializeParameter)
    {
    }
  }
}
