/*
 * Abstract base view model for visualization items that passes an int-keyed entity validator to
 * EntityValidatingViewModel and adds no members of its own.
 */
using ObroRio.EasyAccess.Data.DataLayer.Facades;
using ObroRio.EasyAccess.Data.Model;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;

namespace ObroRio.EasyAccess.Presentation.Visualization.ViewModels.Common
{
    public abstract class VisualizationItemViewModel<TEntity> : EntityValidatingViewModel<TEntity>
        where TEntity : class, IEntity<int>
    {
        protected VisualizationItemViewModel(IEntityValidator<TEntity, int> validator) : base(validator)
        {
        }
    }
}
