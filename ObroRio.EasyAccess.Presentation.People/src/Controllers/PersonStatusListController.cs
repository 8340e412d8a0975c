/*
 * List controller for person statuses that replaces the base preparation with an immediate grid
 * refresh, without calling the base version.
 */
using ObroRio.EasyAccess.Presentation.Common.Capabilities;

namespace ObroRio.EasyAccess.Presentation.People.Controllers
{
	public class PersonStatusListController : Common.Controllers.GridControllerBase
	{
		public sealed override string ServiceName => "PersonStatusList";

		public PersonStatusListController(Common.Modularity.IChildScopeManager scopeManager) : base(scopeManager)
		{
		}

		protected override void PrepareViewModel(Autofac.ILifetimeScope lifetimeScope,
			System.ComponentModel.INotifyPropertyChanged viewModel, object initializeParameter)
		{
			// Any view model that is not an IRefreshableGrid throws InvalidOperationException.
			if (!(viewModel is IRefreshableGrid vm))
			{
				throw new System.InvalidOperationException();
			}

			// The refresh is started with a null argument.
			vm.RefreshAsync(null);
		}

		protected override bool NoTracking => false;
	}
}
