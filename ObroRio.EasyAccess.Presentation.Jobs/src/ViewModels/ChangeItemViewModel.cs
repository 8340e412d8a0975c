using GalaSoft.MvvmLight;
using ObroRio.EasyAccess.Data.Model.Jobs;
using ObroRio.EasyAccess.Data.ReadStore.Jobs;

namespace ObroRio.EasyAccess.Presentation.Jobs.ViewModels
{
    /// <summary>
    /// ViewModel for Change entity.
    /// </summary>
    public class ChangeItemViewModel : ViewModelBase
    {
        /// <summary>
        /// The wrapped change is only read through the properties below. A null change fails on
        /// first property access, not in the constructor.
        /// </summary>
        private readonly EntityChange change;

        /// <summary>
        /// Initializes a new instance of the <see cref="ChangeItemViewModel"/> class.
        /// </summary>
        /// <param name="change">The change.</param>
        public ChangeItemViewModel(EntityChange change)
        {
            this.change = change;
        }

        /// <summary>
        /// Gets the ID.
        /// </summary>
        public int Id
        {
            get { return this.change.Id; }
        }

        /// <summary>
        /// Gets the change group id.
        /// </summary>
        public System.Guid ChangeGroupId
        {
            get { return this.change.ChangeGroupId; }
        }
    }
}
