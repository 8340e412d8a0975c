/*
 * Opens a detail dialog for one entity. The hosting view model resolved by
 * ControllerBase.Initialize receives a TViewModel resolved as ServiceName plus ".EntityViewModel",
 * and that view model owns its unit of work. A message carrying id 0 creates a new entity; any
 * other id resets the view model to that existing entity.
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
    using Modularity;
    using ViewModels;

    public abstract class DetailControllerBase<TViewModel, TEntity> : ControllerBase
        where TViewModel : class, IEntityViewModel<TEntity>
        where TEntity : class, IEntity<int>
    {
        protected override bool NoTracking => false;

        protected DetailControllerBase(IScopeManager scopeManager)
            : base(scopeManager)
        {
        }

        protected override void PrepareViewModel(ILifetimeScope lifetimeScope, INotifyPropertyChanged viewModel, object initializeParameter)
        {
            // Only the interface is required here, unlike the concrete message type some other
            // controllers expect.
            if (!(initializeParameter is IOpenModalDialogMessage<TViewModel> message))
            {
                throw new ArgumentException("initializeParameter");
            }

            if (!(viewModel is IDetailViewModel<TViewModel> canOpenDetailViewModel))
            {
                throw new InvalidOperationException();
            }

            Parameter ownsUnitOfWork = new TypedParameter(typeof(ViewModelParameters), new ViewModelParameters { OwnsUnitOfWork = true });

            TViewModel entityViewModel = this.ComponentResolver.ResolveNamed<TViewModel>(
                this.WorkingScope,
                $"{this.ServiceName}.EntityViewModel",
                ownsUnitOfWork);

            // Parameters.Id takes precedence whenever Parameters is set, and EntityId is used only
            // when Parameters is null. For example, Parameters null with EntityId 12 resets to
            // entity 12.
            int entityId = message.Parameters?.Id ?? message.EntityId;

            // Id 0 means a new entity; if the view model cannot create one, nothing is loaded or
            // created before it is assigned.
            if (entityId == 0)
            {
                if (entityViewModel is ICreateEntityViewModel<TEntity> viewModelCreateModel)
                {
                    viewModelCreateModel.CreateEntity();
                }
            }
            else
            {
                (entityViewModel as IResetEntity)?.ResetEntity(entityId);
            }

            canOpenDetailViewModel.EntityViewModel = entityViewModel;
        }
    }
}
