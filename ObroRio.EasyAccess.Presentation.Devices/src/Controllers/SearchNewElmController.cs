/*
 * Opens the search for new ELM devices. After the base preparation it requires a
 * SearchNewElmViewModel and immediately starts the search; tracking is disabled.
 */
using System.ComponentModel;
using ObroRio.EasyAccess.Presentation.Common.Controllers;
using ObroRio.EasyAccess.Presentation.Common.Modularity;
using ObroRio.EasyAccess.Presentation.Devices.ViewModels;

namespace ObroRio.EasyAccess.Presentation.Devices.Controllers
{
    public class SearchNewElmController : ControllerBase
    {
        public SearchNewElmController(IChildScopeManager scopeManager)
            : base(scopeManager)
        {
        }

        protected override void PrepareViewModel(INotifyPropertyChanged viewModel,
            object initializeParameter)
        {
            base.PrepareViewModel(viewModel, initializeParameter);

            var castedViewModel = viewModel as SearchNewElmViewModel;
            // The type check comes after the base preparation, so the base work has already run
            // when the exception is thrown.
            if (viewModel is SearchNewElmViewModel == false)
            {
                throw new System.ArgumentException();
            }

            castedViewModel.StartSearch();
        }

        public override string ServiceName => "SearchNewElm";

        /// <summary>
        /// Unlike the transfer and kill-media controllers, this controller disables tracking.
        /// </summary>
        protected override bool NoTracking => true;
    }
}
