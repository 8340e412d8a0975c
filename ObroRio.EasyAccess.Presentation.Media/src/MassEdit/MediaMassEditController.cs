/*
 * Opens the media mass-edit view under the service name "MediaMassEdit", with NoTracking set to
 * false and the philosophy attribute given no arguments. After the base preparation, it requires
 * an IElectronicMediumMassEditViewModel and an OpenModalDialogMessage carrying an array of
 * standard-use electronic media, throwing ArgumentException otherwise. It passes that array to
 * LoadData. If the view exposes tabs, it then selects the first one.
 */
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Presentation.Common.Controllers;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.Modularity;
using ObroRio.EasyAccess.Presentation.Media.Views;
using System;
using System.ComponentModel;

namespace ObroRio.EasyAccess.Presentation.Media.MassEdit
{
    [PhilosophySpecific()]
    public class MediaMassEditController : ControllerBase
    {
        public MediaMassEditController(IChildScopeManager scope)
            : base(scope)
        {
        }

        protected override bool NoTracking
        {
            get { return false; }
        }

        public override string ServiceName
        {
            get
            {
                return "MediaMassEdit";
            }
        }

        protected override void PrepareViewModel(INotifyPropertyChanged viewModel, Object initializeParameter)
        {
            base.PrepareViewModel(viewModel, initializeParameter);

            var viewModelMassEdit = viewModel as IElectronicMediumMassEditViewModel;

            // Tested with "is" before the "as" result is used, so LoadData below never runs on a
            // null view model.
            if (!(viewModel is IElectronicMediumMassEditViewModel))
            {
                throw new ArgumentException("viewModel");

            }
            var messageTyped = initializeParameter as OpenModalDialogMessage<IStandardUseElectronicMedium[]>;
            if (messageTyped == null)
            {
                throw new ArgumentException("initializeParameter");
            }

            viewModelMassEdit.LoadData(
                messageTyped.Parameters);

            // Runs after LoadData, so the first tab is selected once data loading has started.
            // Views without tabs are left as they are.
            var viewWithTabs = this.View as IViewWithTabs;

            if (viewWithTabs != null)
            {
                viewWithTabs.SelectedIndex = 0;
            }
        }
    }
}
