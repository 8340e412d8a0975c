namespace ObroRio.EasyAccess.Data.Model.LockingPlans
{
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    /// <summary>
    /// Represents status of a <see cref="Lockingplan"/>.
    /// </summary>
    public class LockingPlanState : IEntity<int>
    {
        /// <summary>
        /// Gets or sets the <see cref="Lockingplan" />'s unique identifier.
        /// </summary>
        /// <inheritdoc />
        [Key, ForeignKey("LockingPlan")]
        public int Id { get; set; }

        /// <inheritdoc cref="LockingPlanStatus" />
        public int Status { get; set; }

        /// <summary>
        /// Gets or sets the locking plan.
        /// </summary>
        public Lockingplan LockingPlan { get; set; }
    }

    /// <summary>
    /// Represents status of a <see cref="Lockingplan"/>.
    /// </summary>
    public class LockingPlanStatus
    {
        /// <summary>
        /// Indicates that a <see cref="Lockingplan"/> has no particular status.
        /// </summary>
        public const int Edit = 0;

        /// <summary>
        /// Indicates that a <see cref="Lockingplan"/> is in read-only mode.
        /// </summary>
        public const int ReadOnly = 1;

        /// <summary>
        /// Indicates that a <see cref="Lockingplan"/> is being imported.
        /// </summary>
        public const int Import = 2;

        /// <summary>
        /// Indicates that a <see cref="Lockingplan"/> is being exported.
        /// </summary>
        public const int Export = 3;

        /// <summary>
        /// Indicates that a <see cref="Lockingplan"/> is being restored.
        /// </summary>
        public const int Restore = 4;

        /// <summary>
        /// Indicates that a <see cref="Lockingplan"/> is being backupped.
        /// </summary>
        public const int Backup = 5;

        // The names other parts give these statuses: a plan open for editing, and one suspended
        // while an import runs.
        public const int Active = Edit;
        public const int ConfigImportRequired = Edit;
        public const int InEdition = Edit;
        public const int SuspendedForImport = Import;
    }
}
