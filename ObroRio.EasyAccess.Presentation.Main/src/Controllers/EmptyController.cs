/*
 * Supplies a blank placeholder screen. MainWindowController resolves it as "Empty", initializes it
 * with null and shows its view as the current main view.
 */
using ObroRio.EasyAccess.Presentation.Common.Controllers;
using ObroRio.EasyAccess.Presentation.Common.Modularity;
using Autofac;
using System.ComponentModel;

namespace ObroRio.EasyAccess.Presentation.Main.Controllers
{
  public class EmptyController : ControllerBase
  {
    public EmptyController(ISameScopeManager scopeManager) :
      base(scopeManager)
    {
    }

    /// <summary>
    /// The body is empty, so the null initialize parameter goes unused here.
    /// </summary>
    protected override void PrepareViewModel(ILifetimeScope lifetimeScope, INotifyPropertyChanged viewModel, object initializeParameter)
    {
    }

    public override string ServiceName
    {
      get { return "Empty"; }
    }

    protected override bool NoTracking
    {
      get { return true; }
    }
  }
}
