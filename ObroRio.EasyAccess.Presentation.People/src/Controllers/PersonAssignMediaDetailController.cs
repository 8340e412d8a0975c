/*
 * Assignment dialog controller with no logic of its own beyond its service name. Its generic
 * arguments bind PersonAssignMediaViewModel, PersonViewModel and the Person data entity to the
 * shared assignment base.
 */
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Presentation.Common.Controllers;
using ObroRio.EasyAccess.Presentation.Common.Modularity;
using ObroRio.EasyAccess.Presentation.People.ViewModels;

namespace ObroRio.EasyAccess.Presentation.People.Controllers
{
	[PhilosophySpecific(new Philosophy[] { })]
	public class PersonAssignMediaDetailController : AssignmentDetailControllerBase<PersonAssignMediaViewModel,
		PersonViewModel, Data.Model.People.Person>
	{
		public PersonAssignMediaDetailController(IChildScopeManager scopeManager) : base(scopeManager)
		{
		}

		public override string ServiceName => "PersonAssignMediaDetail";
	}
}
