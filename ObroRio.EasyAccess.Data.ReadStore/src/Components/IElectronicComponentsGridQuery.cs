/*
 * Declares the reads behind the electronic component grid: every row of a plan, or one row by
 * component id. It also declares unfinished job counts as integer pairs, either per component or
 * for a whole plan keyed by a nullable id. Per component id it declares door groups, job
 * transfers, and the allowed, white-listed and black-listed media.
 */
using System;
using System.Collections.Generic;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.Model;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Helpers;
using ObroRio.EasyAccess.Data.Model.Jobs;
using ObroRio.EasyAccess.Data.Model.LockingPlans;
using ObroRio.EasyAccess.Data.Model.Media;

namespace ObroRio.EasyAccess.Data.ReadStore.Components
{
    public interface IElectronicComponentsGridQuery
    {
        IEnumerable<ElectronicComponentGridRowItem> GetAllElectronicComponents(int lockingPlanId);
        ElectronicComponentGridRowItem GetElectronicComponent(int electronicComponentId);
        Tuple<int, int> GetUnfinishedJobsCount(int componentId);
        IDictionary<int?, Tuple<int, int>> GetAllUnfinishedJobsCount(int lockinplanId);

        IEnumerable<DoorGroup> GetDoorGroups(int electronicComponentId);

        IEnumerable<JobTransfer> GetTransfersForComponent(int electronicComponentId);

        IEnumerable<ElectronicMediumDetailsItem> GetAllowedMedia(int electronicComponentId);
        IEnumerable<ElectronicMediumDetailsItem> GetWhiteListedMedia(int electronicComponentId);
        IEnumerable<ElectronicMediumDetailsItem> GetBlackListedMedia(int electronicComponentId);
    }
}
