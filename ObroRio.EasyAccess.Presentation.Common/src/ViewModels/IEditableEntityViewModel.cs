using System;
using System.ComponentModel;
using ObroRio.EasyAccess.Data.Model;

namespace ObroRio.EasyAccess.Presentation.Common.ViewModels
{
    /// <summary> This implementation of <c>IEntityViewModel</c> provides the
    /// possibility to rollback (i.e. cancel) the user's modifications.&#160;
    /// <para>
    /// It implements the interface <c>IEditableObject</c>, so items of this view model can be removed from the
    /// data grid if they were added using <c>AddingNew()</c> event of <c>BindingListView</c>.&#160;See the
    /// <a href="http://msdn.microsoft.com/en-us/library/aa480734.aspx">MDFS</a> for details.
    /// </para>
    /// </summary>
    public interface IEditableEntityViewModel<TEntity> : IEntityViewModel<TEntity>, IExtendedValidatingViewModel, IEditableObject where TEntity : class, IEntity<int>
    {
        /// <summary>
        /// True between BeginEdit and EndEdit or CancelEdit from IEditableObject.
        /// </summary>
        bool IsInEditMode { get; }

        /// <summary> Tells whether this instance is responsible for the <c>IUnitOfWork</c> that is used to
        /// load the source entity.
        /// <para>If <c>OwnsUnitOfWork == true</c>, it means that at the time of <c>EndEdit()</c> the pending
        /// modifications will be saved using <c>IUnitOfWork.CommitAsync()</c>.</para>
        /// </summary>
        bool OwnsUnitOfWork { get; }

        /// <summary>
        /// Ends edit mode calling <c>UnitOfWork.Commit(async true)</c>.
        /// </summary>
        void EndEditAsync(Action<Exception> callback);

        /// <summary>
        /// True when the wrapped entity holds changes that have not been saved.
        /// </summary>
        bool IsDirty { get; }
    }
}
