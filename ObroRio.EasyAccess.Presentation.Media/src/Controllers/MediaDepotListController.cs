/*
 * Grid controller for the media depot list that requires an IRefreshableGrid view model and starts
 * its refresh on preparation, in place of the base grid preparation, which is not called.
 */
using ObroRio.EasyAccess.Common.Core.Philosophy;
using System;
using System.ComponentModel;
using Autofac;
using ObroRio.EasyAccess.Presentation.Common.Controllers;
using ObroRio.EasyAccess.Presentation.Common.Modularity;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;
using ObroRio.EasyAccess.Presentation.Media.ViewModels.Common;

namespace ObroRio.EasyAccess.Presentation.Media.Controllers
{
	public class MediaDepotListController : GridControllerBase
	{
		public sealed override string ServiceName => "MediaDepotList";

		public MediaDepotListController(IChildScopeManager scope) : base(scope)
		{
            
		}

		protected override void PrepareViewModel(ILifetimeScope lifetimeScope, INotifyPropertyChanged viewModel, object initializeParameter)
		{
			var refreshableGridViewModel = viewModel as IRefreshableGrid;

			// A view model that does not implement IRefreshableGrid is rejected with
			// InvalidOperationException before any refresh is attempted.
			if (!(viewModel is IRefreshableGrid))
			{
                throw new InvalidOperationException();
			}

            refreshableGridViewModel.RefreshAsync();
		}

		protected override bool NoTracking => false;
	}
}
