/*
 * Describes the locking plan being imported: its identity, its philosophy, its event and job
 * retention settings, its source type and its export timestamp. Every property is read-only, and
 * the only member that changes state is SetId.
 */
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Data.Model.LockingPlans;
using System;

namespace ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Common
{
    public interface ILockingPlanInfo
    {
        int Id { get; }
        string Number { get; }
        string Name { get; }
        bool IsDemo { get; }
        Philosophy Philosophy { get; }
        bool IsSeaNet { get; }
        int PhilosophyId { get; }
        int EventsConservationTime { get; }
        bool EventsConservationTimeEnabled { get; }
        bool JobsConservationTimeEnabled { get; }
        int JobsConservationTime { get; }
        SourceType SourceType { get; }
        DateTime ExportTimestamp { get; }

        void SetId(int id);
    }
}
