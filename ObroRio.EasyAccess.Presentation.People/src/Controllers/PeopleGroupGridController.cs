/*
 * Grid controller for person groups that supplies only the name PeopleGroupGrid; all grid
 * behaviour comes from the shared base.
 */
using ObroRio.EasyAccess.Common.Core.Philosophy;

namespace ObroRio.EasyAccess.Presentation.People.Controllers
{
	public class PeopleGroupGridController : Presentation.Common.Controllers.GridControllerBase
	{
		public sealed override string ServiceName => "PeopleGroupGrid";

		public PeopleGroupGridController(Presentation.Common.Modularity.IChildScopeManager scopeManager) : base(
			scopeManager)
		{
		}
	}
}
