using System.ComponentModel;
using ObroRio.EasyAccess.Data.Model;

namespace ObroRio.EasyAccess.Presentation.Common.ViewModels
{
    /// <summary>
    /// An editable grid row of an entity whose details expand below it.
    /// </summary>
    public interface IEntityViewModelWithDetails<TEntity> : IEditableEntityViewModel<TEntity>, IViewModelWithDetails, INotifyPropertyChanged
        where TEntity : class, IEntity<int>
    {
    }
}
