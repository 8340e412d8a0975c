using System.ComponentModel;
using Autofac;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Presentation.Common.Controllers;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.Modularity;
using ObroRio.EasyAccess.Presentation.Media.LostMediumWizard.ViewModels;
using ObroRio.EasyAccess.Presentation.Media.Messages;

namespace ObroRio.EasyAccess.Presentation.Media.LostMediumWizard
{
    /// <summary>
    /// Represents a controller for the lost medium wizard detail screen.
    /// </summary>
    [PhilosophySpecific]
    public class LostMediumWizardDetailController : ControllerBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LostMediumWizardDetailController"/> class.
        /// </summary>
        /// <param name="scope">The lifetime scope.</param>
        public LostMediumWizardDetailController(ILifetimeScope scope)
            : base(new ChildScopeManager(scope))
        {
        }

        /// <summary>
        /// Gets a value indicating whether entity change tracking is switched off.
        /// </summary>
        protected override bool NoTracking
        {
            // Tracking is off for this wizard, so loaded entities are not tracked by the context.
            get { return true; }
        }

        /// <summary>
        /// Gets the controller service name.
        /// </summary>
        public override string ServiceName
        {
            get { return "LostMediumWizardDetail"; }
        }

        /// <inheritdoc />
        protected override void PrepareViewModel(ILifetimeScope lifetimeScope, INotifyPropertyChanged viewModel, object initializeParameter)
        {
            // The casts fail unless the view model implements ILostMediumWizardViewModel and the
            // parameter is an OpenModalDialogMessage of LostMediumWizardOpenMessage.
            var detailViewModel = (ILostMediumWizardViewModel)viewModel;
            var initializeParam = (OpenModalDialogMessage<LostMediumWizardOpenMessage>)initializeParameter;

            // Loading happens here, so the view model has no data until the controller prepares
            // it.
            detailViewModel.LoadData(initializeParam.Parameters.MediumId);
        }
    }
}
