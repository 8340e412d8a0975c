/*
 * Prepares the person group dialog after the base detail setup. It sets an add or edit title and
 * requires an open-dialog message as the parameter. It then clears the info bar and, for an
 * existing group, loads the group carried by the message into the dialog.
 */
using System;
using System.ComponentModel;
using Autofac;
using ObroRio.EasyAccess.Presentation.Common.Controllers;
using ObroRio.EasyAccess.Presentation.Common.Modularity;
using ObroRio.EasyAccess.Presentation.People.ViewModels;

namespace ObroRio.EasyAccess.Presentation.People.Controllers
{
	public class PersonGroupDetailController : DetailControllerBase<PersonGroupViewModel, Data.Model.People.PersonGroup>
	{
		public PersonGroupDetailController(IChildScopeManager scopeManager) : base(scopeManager)
		{
		}

		public override string ServiceName => "PersonGroupDetail";

		protected override void PrepareViewModel(ILifetimeScope lifetimeScope, INotifyPropertyChanged viewModel,
			object initializeParameter)
		{
			base.PrepareViewModel(lifetimeScope, viewModel, initializeParameter);

			// Direct cast, so a different view model type throws InvalidCastException.
			var dialogViewModel = (PersonGroupDetailViewModel)viewModel;

			//编辑、添加标题
			dialogViewModel.DialogTitle = dialogViewModel.IsAdding
				? EasyAccess.Common.Localization.Presentation.People.PeopleGroups.PeopleGroupsStrings.AddPeopleGroupTitle
				: string.Format(
					EasyAccess.Common.Localization.Presentation.People.PeopleGroups.PeopleGroupsStrings.EditPeopleGroupTitle,
					dialogViewModel.EntityViewModel.Name);

			// The parameter must be an OpenModalDialogMessage of PersonGroupViewModel; any other
			// type, or null, throws. The title is already set by then.
			if (!(initializeParameter is Presentation.Common.Messages.OpenModalDialogMessage<PersonGroupViewModel>
				initializeMessage))
			{
				throw new ArgumentException(nameof(initializeParameter));
			}

			// Deal with non_new items
			var selectedEntity = initializeMessage.Parameters;

			dialogViewModel.ClearInfoBar();
			// A new group keeps the entity view model from the base setup; only an existing group
			// copies in the message's group.
			if (dialogViewModel.EntityViewModel.IsNew == false)
			{
				dialogViewModel.SetViewModel(selectedEntity);
			}
		}
	}
}
