/*
 * Grid controller that adds only the service name PeopleGrid to the shared grid base and passes
 * its child scope manager straight through.
 */
using ObroRio.EasyAccess.Common.Core.Philosophy;

namespace ObroRio.EasyAccess.Presentation.People.Controllers
{
	[PhilosophySpecific(new Philosophy[] { })]
	public class PeopleGridController : Presentation.Common.Controllers.GridControllerBase
	{
		public sealed override string ServiceName => "PeopleGrid";

		public PeopleGridController(Presentation.Common.Modularity.IChildScopeManager scopeManager) : base(scopeManager)
		{
		}
	}
}
