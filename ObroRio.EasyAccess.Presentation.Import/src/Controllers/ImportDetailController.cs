/*
 * Supplies the base controller with two fixed settings for the import detail view: NoTracking is
 * overridden to return false, and ServiceName returns "ImportDetail". That is the same name
 * ImportModule uses when it registers the component. The constructor only passes the scope manager
 * on to the base class.
 */
using ObroRio.EasyAccess.Common.Core.LifeTimeScope;
using ObroRio.EasyAccess.Common.Core.Notifications;
using ObroRio.EasyAccess.Common.Localization.Presentation.Common;
using ObroRio.EasyAccess.Common.Localization.Presentation.Import;
using ObroRio.EasyAccess.Common.Localization.Presentation.MainWindow.Backstage;
using ObroRio.EasyAccess.ImportExport.Common;
using ObroRio.EasyAccess.ImportExport.Services;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Controllers;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.Modularity;
using ObroRio.EasyAccess.Presentation.Import.ViewModels;
using ObroRio.EasyAccess.Common.Core;

namespace ObroRio.EasyAccess.Presentation.Import.Controllers
{
    public class ImportDetailController : ControllerBase
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="ImportDetailController" /> class.
        /// </summary>
        /// <param name="scopeManager">The scope manager.</param>
        /// <exception cref="System.ArgumentNullException">scopeManager</exception>
        public ImportDetailController(ISameScopeManager scopeManager) : base(scopeManager) { }

        protected override bool NoTracking
        {
            get { return false; }
        }

        public override string ServiceName
        {
            // This string must stay equal to the name registered in ImportModule, because both
            // identify the same component.
            get { return "ImportDetail"; }
        }
    }
}
