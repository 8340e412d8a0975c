namespace ObroRio.EasyAccess.Data.Model.LockingPlans
{
    /// <summary>
    /// Represents a locking system.
    /// </summary>
    public class MechanicalSystem : LocalizationKeyCodeTable
    {
        /// <summary>
        /// Indicates system with one locking column.
        /// </summary>
        public const int Sea2 = 1;

        /// <summary>
        /// Indicates system with two locking columns.
        /// </summary>
        public const int Sea3 = 2;
    }
}
