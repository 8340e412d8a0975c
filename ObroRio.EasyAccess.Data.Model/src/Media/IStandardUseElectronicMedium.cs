/*
 * Extends the electronic medium with switches for events, communication and transactions, start
 * and end dates as ActivableDate, a mutation number together with an IgnoreMutationNumber flag,
 * its access profiles, and a capacity that is linked through MediumCapacityId.
 */
using ObroRio.EasyAccess.Data.Model.AccessProfiles;
using System.Collections.Generic;

namespace ObroRio.EasyAccess.Data.Model.Media
{
    public interface IStandardUseElectronicMedium : IElectronicMediumBase, IMedium, IEntityWithLockingPlan<int>, IEntity<int>
    {
        bool DoesCollectEvents { get; set; }
        bool HasCommunicationFunction { get; set; }
        bool HasTransaction { get; set; }
        ActivableDate StartDate { get; set; }
        ActivableDate EndDate { get; set; }
        int MutationNumber { get; set; }
        bool IgnoreMutationNumber { get; set; }
        bool DoesReadCylinder { get; set; }
        ICollection<AccessProfile> AccessProfiles { get; set; }
        MediumCapacity MediumCapacity { get; set; }
        int MediumCapacityId { get; set; }
        bool CorruptedData { get; set; }
    }
}
