/*
 * Declares the entry point grid reads: a plan's entry points as grid items, plan-wide unfinished
 * job counts keyed by a nullable id, and access profiles by electronic component id.
 */
using System;
using System.Collections.Generic;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;

namespace ObroRio.EasyAccess.Data.ReadStore.EntryPoints
{
    public interface IEntryPointsGridQuery
    {
        IEnumerable<EntryPointGridViewQueryItem> GetAllEntryPoints(int lockingPlanId);
        IDictionary<int?, Tuple<int, int>> GetAllUnfinishedJobsCount(int lockinplanId);
        IEnumerable<AccessProfileDetailsItem> GetAuthorizedAccessProfiles(int electronicComponentId);
    }
}
