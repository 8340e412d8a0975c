/*
 * Controller for the restore detail screen. Like BackupDetailController, it only sets a service
 * name and NoTracking, but here NoTracking is false.
 */
using ObroRio.EasyAccess.Common.Localization.Presentation.Common;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.Model;
using ObroRio.EasyAccess.Presentation.Common;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;
using ObroRio.EasyAccess.Presentation.Common.Controllers;
using ObroRio.EasyAccess.Presentation.Common.Modularity;
using ObroRio.EasyAccess.Presentation.Common.Services;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Presentation.Main.ViewModels;

namespace ObroRio.EasyAccess.Presentation.Main.Controllers
{
  public class RestoreDetailController : ControllerBase
  {
    public RestoreDetailController(IChildScopeManager scopeManager) :
      base(scopeManager)
    {
    }
    /// <summary>
    /// False, so this differs from BackupDetailController even though both take an
    /// IChildScopeManager.
    /// </summary>
    protected override bool NoTracking 
    {
      get
      {
        return false;
      }
    }

    /// <summary>
    /// Kept distinct from "BackupDetail" so the two detail controllers have separate names.
    /// </summary>
    public override string ServiceName
    {
      get { return "RestoreDetail"; }
    } 
  }
}
