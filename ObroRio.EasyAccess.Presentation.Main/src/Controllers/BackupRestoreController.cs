/*
 * Controller behind the Backup/Restore backstage tab. It only names its service and returns true
 * for NoTracking, leaving every other step to ControllerBase.
 */
using ObroRio.EasyAccess.Common.Localization.Presentation.Common;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.Model;
using ObroRio.EasyAccess.Presentation.Common;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Controllers;
using ObroRio.EasyAccess.Presentation.Common.Modularity;
using ObroRio.EasyAccess.Presentation.Common.Navigation;
using ObroRio.EasyAccess.Presentation.Common.Ribbon;
using ObroRio.EasyAccess.Presentation.Common.Services;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Presentation.Main.ViewModels;
using GalaSoft.MvvmLight.CommandWpf;

namespace ObroRio.EasyAccess.Presentation.Main.Controllers
{
  public class BackupRestoreController : ControllerBase
  {
    /// <summary>
    /// Hands the IChildScopeManager to the base class unchanged.
    /// </summary>
    public BackupRestoreController(IChildScopeManager scopeManager) :
      base(scopeManager)
    {
    }
    protected override bool NoTracking 
    {
      get
      {
        return true;
      }
    }

    /// <summary>
    /// Keep this equal to "BackupRestore", the name MainWindowController passes to ResolveNamed
    /// before placing this controller's view on its backstage tab. That tab is shown only when the
    /// user may run OpenBackupRestoreTab.
    /// </summary>
    public override string ServiceName
    {
      get { return "BackupRestore"; }
    } 
  }
}
