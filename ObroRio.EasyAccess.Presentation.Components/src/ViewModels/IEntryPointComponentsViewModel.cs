/*
 * Combines an entry point view model with its mechanical and electronic component view models
 * under one editable view model with details, for an entity with an integer key, and gives each of
 * the three parts its own read-only flag.
 */
using ObroRio.EasyAccess.Data.Model;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;

namespace ObroRio.EasyAccess.Presentation.Components.ViewModels
{
    public interface IEntryPointComponentsViewModel<TEntity> : IEntityViewModelWithDetails<TEntity>, IEditableEntityViewModel<TEntity>, IViewModelWithDetails
        where TEntity : class, IEntity<int>
    {
        bool EntryPointReadOnly { get; }
        bool MechanicalComponentReadOnly { get; }
        bool ElectronicComponentReadOnly { get; }

        IEntryPointViewModel EntryPointViewModel { get; }
        IMechanicalComponentViewModel MechanicalComponentViewModel { get; }
        IElectronicComponentViewModel ElectronicComponentViewModel { get; }
    }

}
