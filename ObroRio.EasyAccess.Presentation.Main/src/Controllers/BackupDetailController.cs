/*
 * Controller for the backup detail screen. It adds only two things to ControllerBase: the service
 * name "BackupDetail" and a NoTracking value of true. All other view and view-model handling comes
 * from the base class.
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
  public class BackupDetailController : ControllerBase
  {
    public BackupDetailController(IChildScopeManager scopeManager) :
      base(scopeManager)
    {
    }
    /// <summary>
    /// Returns true, the opposite of RestoreDetailController, which has the same shape but returns
    /// false.
    /// </summary>
    protected override bool NoTracking 
    {
      get
      {
        return true;
      }
    }

    public override string ServiceName
    {
      get { return "BackupDetail"; }
    } 
  }
}
