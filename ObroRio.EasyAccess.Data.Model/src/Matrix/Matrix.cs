/*
 * Links one designation to one concept position within one locking plan, and each foreign-key ID
 * backs its navigation property.
 */
namespace ObroRio.EasyAccess.Data.Model.Matrix
{
    using System.ComponentModel.DataAnnotations.Schema;
    using Components;
    using LockingPlans;
    using Media;

    public class Matrix : IEntityWithLockingPlan<int>
    {
        public int Id { get; set; }

        public int DesignationId { get; set; }
        /// <summary>
        /// PositionId backs the ConceptPosition navigation through the ForeignKey attribute below,
        /// though the names differ.
        /// </summary>
        public int PositionId { get; set; }

        [ForeignKey("DesignationId")]
        public Designation Designation { get; set; }

        [ForeignKey("PositionId")]
        public ConceptPosition ConceptPosition { get; set; }

        [ForeignKey("LockingplanId")]
        public Lockingplan Lockingplan { get; set; }

        public int LockingplanId { get; set; }
    }
}
