using ObroRio.EasyAccess.Data.Model;

namespace ObroRio.EasyAccess.Presentation.Common.ViewModels
{
    /// <summary>It is a complete ViewModel for editing of an entity.</summary>
    /// <remarks>It includes the ViewModel for the UoW.</remarks>
    /// <typeparam name="TEntity">The entity type.</typeparam>
    public interface ICreateEntityViewModel<TEntity> : IEditableEntityViewModel<TEntity> where TEntity : class, IEntity<int>
    {
        /// <summary>Calls the service for creating a new entity for database.</summary>
        void CreateEntity();
    }
}
