using ObroRio.EasyAccess.Data.Model.LockingPlans;

namespace ObroRio.EasyAccess.Data.Model.Components
{
    /// <summary>
    /// A concept position belongs to one locking plan and carries its own number, display position
    /// and order.
    /// </summary>
    public interface IConceptPosition : IEntityWithLockingPlan<int>
    {
        /// <summary>
        /// Proposed identifier
        /// </summary>
        int SeaId { get; set; }

        /// <summary>
        /// Position number in which this cylinders will be pictured
        /// on the locking plan
        /// </summary>
        string Position { get; set; }

        /// <summary>
        /// Numeric level order of position which will be set
        /// while filtering functionality
        /// </summary>
        int Order { get; set; }
    }
  
}
