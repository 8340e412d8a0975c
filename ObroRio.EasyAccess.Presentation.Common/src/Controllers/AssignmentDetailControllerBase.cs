/*
 * Opens a detail dialog whose entity view model is an assignment view model.
 * ControllerBase.Initialize resolves the hosting view model, which then receives a freshly
 * resolved TAssignmentViewModel that owns its own unit of work. The id to load comes from the
 * OpenModalDialogMessage passed as the initialize parameter. The entity view model is reset to
 * that id, and InitializeData is called on it before it is handed over.
 */
namespace ObroRio.EasyAccess.Presentation.Common.Controllers
{
    using System;
    using System.ComponentModel;
    using Autofac;
    using Autofac.Core;
    using Capabilities;
    using Data.DataLayer.Repositories;
    using Data.Model;
    using Messages;
    using ViewModels;

    public abstract class AssignmentDetailControllerBase<TAssignmentViewModel, TViewModel, TEntity> : ControllerBase
        where TAssignmentViewModel : class, IAssignmentViewModel, IEntityViewModel<TEntity>
        where TViewModel : class, IEntityViewModel<TEntity>
        where TEntity : class, IEntity<int>
    {
        protected AssignmentDetailControllerBase(Modularity.IScopeManager scopeManager)
            : base(scopeManager)
        {
        }

        /// <summary>
        /// Change tracking stays on for this dialog.
        /// </summary>
        protected override bool NoTracking => false;

        protected override void PrepareViewModel(ILifetimeScope lifetimeScope, INotifyPropertyChanged viewModel, object initializeParameter)
        {
            var message = initializeParameter as OpenModalDialogMessage<TViewModel>;

            if (message == null)
            {
                throw new ArgumentException("initializeParameter");
            }

            // The hosting view model must accept a TAssignmentViewModel, while the message is
            // typed with TViewModel.
            if (!(viewModel is IDetailViewModel<TAssignmentViewModel> canOpenDetailViewModel))
            {
                throw new InvalidOperationException();
            }

            // Passed to the resolve so that the new entity view model is constructed with
            // OwnsUnitOfWork set.
            Parameter ownsUnitOfWork = new TypedParameter(typeof(ViewModelParameters), new ViewModelParameters { OwnsUnitOfWork = true });
            canOpenDetailViewModel.EntityViewModel = this.CreateNewViewModel(message, ownsUnitOfWork);
        }

        private TAssignmentViewModel CreateNewViewModel(OpenModalDialogMessage<TViewModel> message, Parameter ownsUnitOfWork)
        {
            TAssignmentViewModel viewModel = this.ComponentResolver.ResolveNamed<TAssignmentViewModel>(
                this.WorkingScope,
                this.ServiceName + ".EntityViewModel",
                ownsUnitOfWork);

            // A non-zero EntityId wins; for 0 the id is read from message.Parameters, which must
            // then be non-null. For example, EntityId 0 with Parameters.Id 7 resets to 7.
            if (message.EntityId == 0)
            {
                (viewModel as IResetEntity)?.ResetEntity(message.Parameters.Id);
            }
            else
            {
                (viewModel as IResetEntity)?.ResetEntity(message.EntityId);
            }

            // Runs after the reset, so it works on the entity that was just selected.
            viewModel.InitializeData();

            return viewModel;
        }
    }
}
