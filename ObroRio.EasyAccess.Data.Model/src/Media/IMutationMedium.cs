/*
 * Extends an electronic medium with the capacity it uses and an optional time of its last
 * synchronization.
 */
using System;

namespace ObroRio.EasyAccess.Data.Model.Media
{
    public interface IMutationMedium : IElectronicMediumBase, IMedium, IEntityWithLockingPlan<int>, IEntity<int>
    {
        int CapacityUsed { get; set; }
        DateTime? LastSynchronization { get; set; }
    }
}
