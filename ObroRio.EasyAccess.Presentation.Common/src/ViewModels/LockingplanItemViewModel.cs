using GalaSoft.MvvmLight;
using ObroRio.EasyAccess.Data.Model.LockingPlans;

namespace ObroRio.EasyAccess.Presentation.Common.ViewModels
{
    public class LockingplanItemViewModel : ViewModelBase
    {
        private readonly Lockingplan lockingplan;

        /// <summary>
        /// Initializes a new instance of the <see cref="LockingplanItemViewModel"/> class.
        /// </summary>
        /// <param name="lockingplan">The lockingplan.</param>
        public LockingplanItemViewModel(Lockingplan lockingplan)
        {
            this.lockingplan = lockingplan;
        }

        /// <summary>
        /// Gets the lockingplan.
        /// </summary>
        public Lockingplan Lockingplan
        {
            get { return lockingplan; }
        }

        /// <summary>
        /// Gets the identifier unique.
        /// </summary>
        public int Id
        {
            get { return lockingplan.Id; }
        }

        /// <summary>
        /// Gets the plan Name.
        /// </summary>
        public string Name
        {
            // The plan's Address must be loaded, or this throws.
            get { return lockingplan.Address.Name; }
        }

        /// <summary>
        /// Gets the locking plan number.
        /// </summary>
        public string LockingplanNumber
        {
            get
            {
                // Plans that were not imported get the "F" prefix. For example, number 123 shows
                // as "F123" when not imported and "123" when imported.
                string importedPrefix = lockingplan.Imported ? string.Empty : "F";
                return $"{importedPrefix}{lockingplan.LockingplanNumber}";
            }
        }

        /// <summary>
        /// Gets the full name, consisting of "Number name"
        /// </summary>
        public string FullName
        {
            get
            {
                return $"{LockingplanNumber} {Name}";
            }
        }

        /// <summary>
        /// Equality and the hash code use only the Id. Two wrappers around the same plan therefore
        /// match in lists and selections.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as LockingplanItemViewModel;

            return other != null && Id == other.Id;
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }
    }
}
