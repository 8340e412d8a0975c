using System.Data.Entity.Infrastructure;
using GalaSoft.MvvmLight;

namespace ObroRio.EasyAccess.Presentation.Common.ViewModels
{
    /// <summary>
    /// This is the base class for all entity view models
    /// </summary>
    public abstract class EntityViewModel : ViewModelBase, IEntityViewModel
    {
        /// <summary>
        /// The unique Id of the wrapped model.
        /// </summary>
        public abstract int Id { get; }

        /// <summary>
        /// Gets a value indicating if this entity is a new and not persisted entity.
        /// </summary>
        public bool IsNew { get; protected set; }

        /// <summary>
        /// Gets a value indicating if the entity is empty.
        /// That means if the entity has not been filled with values from the database.
        /// </summary>
        public bool IsEmpty { get; protected set; }

        /// <summary>
        /// call RaisePropertyChanged for every field and property of the view model.
        /// </summary>
        public void RaisePropertyChanged()
        {
            // An empty property name tells WPF bindings that every property has changed. They all
            // refresh at once.
            RaisePropertyChanged(string.Empty);
        }

        /// <summary>
        /// Cleans up the view model and then calls <see cref="OnCleanup"/>.
        /// </summary>
        public sealed override void Cleanup()
        {
            // The base cleanup runs first, then the derived hook. Sealing this method keeps that
            // order for every subclass.
            base.Cleanup();
            OnCleanup();
        }

        /// <summary>
        /// Override to clean up derived view models.
        /// </summary>
        protected virtual void OnCleanup()
        {
        }
    }
}
