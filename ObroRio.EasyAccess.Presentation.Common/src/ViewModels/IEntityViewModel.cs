namespace ObroRio.EasyAccess.Presentation.Common.ViewModels
{
    /// <summary> This interface is a basis for every entity view model
    /// ViewModel &lt; --bind-- &gt; EntityViewModel &lt; --wrap-- &gt; Entity.
    /// <para>It wraps access to Id and triggers the view update whenever an
    /// entity has been stored.</para>
    /// <para>Note that only X Id's are manageable with this interface:</para>
    /// <para><c>IEntityViewModel&lt;PersonEntity, int&gt;</c></para>
    /// <para>All other are not manageable with this interface:</para>
    /// <para><c>IEntityViewModel&lt;PersonEntity, Guid&gt;</c>.
    /// </para>
    /// </summary>
    public interface IEntityViewModel : IViewModelBase
    {
        /// <summary>
        /// Id of the wrapped entity, always an int key.
        /// </summary>
        int Id { get; }

        /// <summary>
        /// True for an entity not yet saved.
        /// </summary>
        bool IsNew { get; }

        /// <summary>
        /// True when no entity is wrapped.
        /// </summary>
        bool IsEmpty { get; }

        /// <summary>
        /// Parameterless overload that refreshes the bindings after the entity has been stored.
        /// </summary>
        void RaisePropertyChanged();
    }
}
