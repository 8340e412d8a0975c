/*
 * Detail view model for the dialog that assigns people to a person group; it adds only a localized
 * title on top of the inherited detail behaviour.
 */
using ObroRio.EasyAccess.Common.Localization.Presentation.People.PeopleGroups;
using ObroRio.EasyAccess.Data.Model.People;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using Utility.Logging;
using ObroRio.EasyAccess.Common.Core.Services;

namespace ObroRio.EasyAccess.Presentation.People.ViewModels
{
    public class PersonGroupAssignPeopleDetailViewModel : DetailViewModel<PersonGroupAssignPeopleViewModel,PersonGroup>
    {
        public string DialogTitle
        {
            // Puts the group name from EntityViewModel into the localized title format, so
            // EntityViewModel must be set before the view reads this property.
            get { return string.Format(PeopleGroupsStrings.AssignPeopleToGroupTitle, EntityViewModel.PersonGroupName); }
        }

        public PersonGroupAssignPeopleDetailViewModel(ILogger logger, IInfoBarService infobarService, IUiServicesFacade uiServices)
            : base(logger, infobarService, uiServices)
        {
        }
    }
}
