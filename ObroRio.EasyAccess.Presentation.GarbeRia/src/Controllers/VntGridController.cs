/*
 * Declares the grid presenter for Vnt devices: the scope manager goes to GridControllerBase, and
 * the only override is the service name "VntGrid".
 */
namespace ObroRio.EasyAccess.Presentation.GarbeRia.Controllers
{
    using ObroRio.EasyAccess.Data.Model.GarbeRia;
    using ObroRio.EasyAccess.Presentation.Common.Controllers;
    using ObroRio.EasyAccess.Presentation.Common.Modularity;

    /// <summary>
    /// Vnt grid presenter
    /// </summary>
    public class VntGridController : GridControllerBase
    {
        public override string ServiceName
        {
            get
            {
                return "VntGrid";
            }
        }

        public VntGridController(IChildScopeManager scopeManager)
            : base(scopeManager)
        { }

    }
}
