/*
 * Declares the grid presenter for Uiu devices: the scope manager goes to GridControllerBase, and
 * the only override is the service name "UiuGrid".
 */
namespace ObroRio.EasyAccess.Presentation.GarbeRia.Controllers
{
    using ObroRio.EasyAccess.Data.Model.GarbeRia;
    using ObroRio.EasyAccess.Presentation.Common.Controllers;
    using ObroRio.EasyAccess.Presentation.Common.Modularity;

    /// <summary>
    /// Uiu grid presenter
    /// </summary>
    public class UiuGridController : GridControllerBase
    {
        public UiuGridController(IChildScopeManager scopeManager)
            : base(scopeManager)
        { }

        public override string ServiceName
        {
            get
            {
                return "UiuGrid";
            }
        }
    }
}
