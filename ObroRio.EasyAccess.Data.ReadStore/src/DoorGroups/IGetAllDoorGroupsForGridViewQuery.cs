/*
 * Declares one Execute call that returns a locking plan's door groups as grid view items.
 */
using System.Collections.Generic;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;

namespace ObroRio.EasyAccess.Data.ReadStore.DoorGroups
{
    public interface IGetAllDoorGroupsForGridViewQuery
    {
        IEnumerable<DoorGroupGridViewQueryItem> Execute(int lockingPlanId);
    }
}
