/*
 * Prepares the component duplication dialog, marked for Standard and Focus. Unlike most
 * controllers here, it takes a raw lifetime scope and wraps it in a new ChildScopeManager itself.
 * After base preparation, it loads the view model from the entity id carried by the opening
 * message.
 */
namespace ObroRio.EasyAccess.Presentation.Components.Controllers
{
    using System.ComponentModel;
    using ObroRio.EasyAccess.Common.Core.Philosophy;
    using ObroRio.EasyAccess.Presentation.Common.Controllers;
    using ObroRio.EasyAccess.Presentation.Common.Messages;
    using ObroRio.EasyAccess.Presentation.Common.Modularity;
    using ObroRio.EasyAccess.Presentation.Components.MassEdit.ViewModels.Common;
    using ObroRio.EasyAccess.Presentation.Components.Messages;

    using Autofac;

    [PhilosophySpecific(Philosophy.Standard, Philosophy.Focus)]
    public class DuplicateComponentsDetailController : ControllerBase
    {
        public DuplicateComponentsDetailController(ILifetimeScope scope)
            : base(new ChildScopeManager(scope))
        {
        }

        protected override bool NoTracking => true;

        /// <summary>
        /// Sealed, so a subclass cannot change the service name.
        /// </summary>
        public sealed override string ServiceName => "DuplicateComponentsDetail";

        protected override void PrepareViewModel(ILifetimeScope lifetimeScope, INotifyPropertyChanged viewModel, object initializeParameter)
        {
            base.PrepareViewModel(lifetimeScope, viewModel, initializeParameter);

            // Both casts are direct, so a different view model or parameter type throws instead of
            // being skipped silently.
            var localViewModel = (IDuplicateElectronicComponentViewModel)viewModel;
            var message = (OpenModalDialogMessage<ComponentDuplicationMessage>)initializeParameter;

            // The id passed here is the message's EntityId, which LoadData receives as the
            // template component id.
            localViewModel.LoadData(message.EntityId);
        }
    }
}
