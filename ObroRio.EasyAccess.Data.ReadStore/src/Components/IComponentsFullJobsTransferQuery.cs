/*
 * Declares one query that returns a locking plan's electronic components as
 * ComponentsFullJobsTransferItem rows.
 */
using System.Collections.Generic;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;

namespace ObroRio.EasyAccess.Data.ReadStore.Components
{
    public interface IComponentsFullJobsTransferQuery
    {
        IEnumerable<ComponentsFullJobsTransferItem> GetAllElectronicComponents(int lockingPlanId);
    }
}
