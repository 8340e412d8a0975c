/*
 * Builds a fresh entity for an editing view model: the manipulator creates it, a subclass hook
 * fills in defaults, the entity goes through InsertOrUpdate, and only then is the view model
 * flagged as new and pointed at it.
 */
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Data.DataLayer.Facades;
using ObroRio.EasyAccess.Data.Model;

namespace ObroRio.EasyAccess.Presentation.Common.ViewModels
{
    public abstract class CreateEntityViewModel<TEntity> : EditableEntityViewModel<TEntity>, ICreateEntityViewModel<TEntity>
        where TEntity : class, IEntity<int>
    {
        protected CreateEntityViewModel(IEntityManipulator<TEntity, int> manipulator,
            IUnitOfWorkService unitOfWork, IUiServicesFacade uiServicesFacade,
            ViewModelParameters viewModelParameters = null)
            : base(manipulator, unitOfWork, uiServicesFacade, viewModelParameters)
        {
        }

        public void CreateEntity()
        {
            TEntity newEntity = Manipulator.CreateNew();
            SetNewEntityDefaultValues(newEntity);
            Manipulator.InsertOrUpdate(newEntity);
            IsNew = true;
            // IsNew is set before SetEntity so the flag is already true while SetEntity runs.
            SetEntity(newEntity);
        }

        /// <summary>
        /// Empty hook that runs right after CreateNew and before InsertOrUpdate; override it to
        /// fill fields the new entity must carry when it is stored.
        /// </summary>
        protected virtual void SetNewEntityDefaultValues(TEntity newEntity)
        {
        }
    }    
}
