/*
 * Controller for the Info backstage tab. MainWindowController resolves it as "Info" and adds it as
 * the last tab, with no permission check.
 */
using ObroRio.EasyAccess.Presentation.Common.Controllers;
using ObroRio.EasyAccess.Presentation.Common.Modularity;
using Autofac;
using System.ComponentModel;

namespace ObroRio.EasyAccess.Presentation.Main.Controllers
{
  public class InfoController : ControllerBase
  {
    public InfoController(ISameScopeManager lifetimeScope) :
      base(lifetimeScope)
    {
    }

    /// <summary>
    /// Empty override, so no view-model setup is done here.
    /// </summary>
    protected override void PrepareViewModel(ILifetimeScope lifetimeScope, INotifyPropertyChanged viewModel, object initializeParameter)
    {
    }

    public override string ServiceName
    {
      get { return "Info"; }
    }

    protected override bool NoTracking
    {
      get { return false; }
    }
  }
}
