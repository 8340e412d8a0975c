/*
 * Opens the duplicate-medium detail dialog under the service name "DuplicateMediaDetail", for the
 * Standard, Focus and FocusPro philosophies, with NoTracking set to true. After the base
 * preparation, it requires the view model to implement IDuplicateMediaDetailViewModel and the
 * initialize parameter to be an OpenModalDialogMessage of MediumDuplicateOpenMessage. It throws if
 * either check fails, and otherwise loads the view model with the id of the medium to duplicate.
 */
using System;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using System.ComponentModel;
using ObroRio.EasyAccess.Presentation.Common.Controllers;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.Modularity;
using ObroRio.EasyAccess.Presentation.Media.Messages;

namespace ObroRio.EasyAccess.Presentation.Media.MassEdit
{
    [PhilosophySpecific(Philosophy.Standard, Philosophy.Focus, Philosophy.FocusPro)]
    public class DuplicateMediaDetailController : ControllerBase
    {
        public DuplicateMediaDetailController(IChildScopeManager scope)
            : base(scope)
        {
        }

        protected override bool NoTracking
        {
            get { return true; }
        }

        #region Overrides of ControllerBase

        public sealed override string ServiceName
        {
            get { return "DuplicateMediaDetail"; }
        }

        protected override void PrepareViewModel(INotifyPropertyChanged viewModel, object initializeParameter)
        {
            base.PrepareViewModel(viewModel, initializeParameter);

            var viewModelMassEdit = viewModel as IDuplicateMediaDetailViewModel;
            var messageTyped = initializeParameter as OpenModalDialogMessage<MediumDuplicateOpenMessage>;

            if (viewModelMassEdit == null)
            {
                // A view model of the wrong type is reported as ArgumentNullException, while a
                // wrong parameter below is reported as ArgumentException.
                throw new ArgumentNullException("viewModel");
            }

            if (messageTyped == null)
            {
                throw new ArgumentException("initializeParameter");
            }

            viewModelMassEdit.LoadData(messageTyped.Parameters.MediumIdToDuplicate);
        }

        #endregion
    }
}
