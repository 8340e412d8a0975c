/*
 * Detail controller for a single medium that runs the base detail preparation, then resets the
 * detail view to its first tab and sets a dialog title that depends on whether a medium is being
 * added or edited.
 */
using Autofac;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Localization.Presentation.Media;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Presentation.Common.Controllers;
using ObroRio.EasyAccess.Presentation.Common.Modularity;
using ObroRio.EasyAccess.Presentation.Media.ViewModels.Common;
using ObroRio.EasyAccess.Presentation.Media.Views;
using System.ComponentModel;

namespace ObroRio.EasyAccess.Presentation.Media.Controllers
{
    [PhilosophySpecific()]
    public class MediumDetailController : DetailControllerBase<MediumViewModel, Medium>
    {
        public sealed override string ServiceName => "MediumDetail";

        public MediumDetailController(IChildScopeManager scopeManager) : base(scopeManager)
        {
        }

        protected override void PrepareViewModel(ILifetimeScope lifetimeScope, INotifyPropertyChanged viewModel,
            object initializeParameter)
        {
            base.PrepareViewModel(lifetimeScope, viewModel, initializeParameter);

            if (View is MediumDetailView detailView)
            {
                detailView.TabControl.SelectedIndex = 0;
            }

            // A direct cast, so the view model must be a MediumDetailViewModel. When editing, the
            // title is MediaEditFormHeader formatted with the entity's DesignationCode; when
            // adding, it is AddMediaTitle.
            var vm = (MediumDetailViewModel)viewModel;
            vm.DialogTitle = vm.IsAdding
                ? MediaStrings.AddMediaTitle
                : string.Format(MediaStrings.MediaEditFormHeader, vm.EntityViewModel.DesignationCode);
        }
    }
}
