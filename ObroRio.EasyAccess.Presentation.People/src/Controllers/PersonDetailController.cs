/*
 * Prepares the person dialog after the base detail setup. It loads the person's photo, picks an
 * add or edit title and then initialises the edit data.
 */
using System.ComponentModel;
using Autofac;
using ObroRio.EasyAccess.Presentation.People.ViewModels;

namespace ObroRio.EasyAccess.Presentation.People.Controllers
{
	public class PersonDetailController : Common.Controllers.DetailControllerBase<PersonViewModel, Data.Model.People.Person>
	{
		public PersonDetailController(Common.Modularity.IChildScopeManager scopeManager) : base(scopeManager)
		{
		}

		public override string ServiceName => "PersonDetail";

		protected override void PrepareViewModel(ILifetimeScope lifetimeScope,
			INotifyPropertyChanged viewModel, object initializeParameter)
		{
			base.PrepareViewModel(lifetimeScope, viewModel, initializeParameter);
			// Direct cast, so any view model other than PersonDetailViewModel throws
			// InvalidCastException here.
			var dialogViewModel = (PersonDetailViewModel)viewModel;

			// The photo is loaded through the same lifetime scope the dialog was prepared with.
			dialogViewModel.EntityViewModel.LoadPhoto(lifetimeScope);
			//编辑、添加标题
			dialogViewModel.DialogTitle = dialogViewModel.IsAdding
				? EasyAccess.Common.Localization.Presentation.People.PeopleStrings.AddPersonTitle
				: string.Format(EasyAccess.Common.Localization.Presentation.People.PeopleStrings.EditPersonTitle,
					dialogViewModel.EntityViewModel.CompleteName);

			// Runs last, after the photo and the title are in place.
			dialogViewModel.InitializeDataForEdit();
		}
	}
}
