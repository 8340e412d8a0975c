/*
 * Controller for the matrix printing options service; it returns false for NoTracking, gives a
 * fixed service name, and extends the base view model preparation. After the base has prepared a
 * view model, any view model that implements IAssignmentViewModel is asked to load its data.
 */
using Autofac;
using ObroRio.EasyAccess.Presentation.Common.Controllers;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using System.ComponentModel;

namespace ObroRio.EasyAccess.Presentation.SpeedyMatrix.Controllers
{
    public class MatrixPrintingOptionsController : ControllerBaseWithChildScope
    {
        #region Constructor

        public MatrixPrintingOptionsController(ILifetimeScope scope) : base(scope)
        {
        }

        #endregion Constructor

        protected override bool NoTracking
        {
            get { return false; }
        }

        public override string ServiceName
        {
            get { return "MatrixPrintingOptions"; }
        }

        protected override void PrepareViewModel(ILifetimeScope lifetimeScope, INotifyPropertyChanged viewModel, object initializeParameter)
        {
            // Base preparation runs first, so InitializeData is called on a view model the base
            // has already prepared.
            base.PrepareViewModel(lifetimeScope, viewModel, initializeParameter);

            // Other view models are left as the base prepared them. Only IAssignmentViewModel
            // implementations get their data loaded here.
            var assignmentViewModel = viewModel as IAssignmentViewModel;
            if (assignmentViewModel != null)
            {
                assignmentViewModel.InitializeData();
            }
        }
    }
}
