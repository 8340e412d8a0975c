/*
 * Assignment dialog controller with no logic beyond its service name. Its generic arguments bind
 * PersonGroupAssignPeopleViewModel, PersonGroupViewModel and the PersonGroup data entity.
 */
using ObroRio.EasyAccess.Presentation.Common.Controllers;
using ObroRio.EasyAccess.Presentation.Common.Modularity;
using ObroRio.EasyAccess.Presentation.People.ViewModels;

namespace ObroRio.EasyAccess.Presentation.People.Controllers
{
	public class
		PersonGroupAssignPeopleDetailController : AssignmentDetailControllerBase<PersonGroupAssignPeopleViewModel,
			PersonGroupViewModel, Data.Model.People.PersonGroup>
	{
		public PersonGroupAssignPeopleDetailController(IChildScopeManager scopeManager) : base(scopeManager)
		{
		}

		public override string ServiceName => "PersonGroupAssignPeopleDetail";
	}
}
