/*
 * Controller for the Templates backstage tab, resolved as "Template". Its view is shown only when
 * the user may run OpenTemplatesTab, yet it is initialized regardless.
 */
using ObroRio.EasyAccess.Presentation.Common.Controllers;
using ObroRio.EasyAccess.Presentation.Common.Modularity;
using Autofac;
using System.ComponentModel;

namespace ObroRio.EasyAccess.Presentation.Main.Controllers
{
  public class TemplateController : ControllerBase
  {
    public TemplateController(ISameScopeManager lifetimeScope) :
      base(lifetimeScope)
    {
    }

    /// <summary>
    /// No view-model setup is done here.
    /// </summary>
    protected override void PrepareViewModel(ILifetimeScope lifetimeScope, INotifyPropertyChanged viewModel, object initializeParameter)
    {
    }

    public override string ServiceName
    {
      get { return "Template"; }
    }

    protected override bool NoTracking
    {
      get { return false; }
    }
  }
}
