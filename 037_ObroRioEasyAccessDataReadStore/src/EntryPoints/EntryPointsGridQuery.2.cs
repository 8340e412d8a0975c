using System;
using System.Collections.Generic;
using System.Linq;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.Model.Jobs;
using ObroRio.EasyAccess.Data.ReadStore.Jobs;

namespace ObroRio.EasyAccess.Data.ReadStore.EntryPoints
{
    /// <summary>
    /// Read-only grid queries for the lock components of one locking plan. Each call opens its own
    /// unit of work and disposes it before returning.
    /// </summary>
    public class EntryPointsGridQuery : IEntryPointsGridQuery
    {
        private readonly IUnitOfWorkFactory uowFactory;

        public EntryPointsGridQuery(IUnitOfWorkFactory uowFactory)
        {
            if (uowFactory == null)
            {
                throw new ArgumentNullException("uowFactory");
            }

            this.uowFactory = uowFactory;
        }

        /// <summary>
        /// Returns, per component id, (pending-change marker, number of open jobs). Components with
        /// neither do not appear, so an empty plan yields an empty dictionary.
        /// </summary>
        public IDictionary<int?, Tuple<int, int>> GetAllUnfinishedJobsCount(int lockinplanId)
        {
            using (IUnitOfWork uow = this.uowFactory.Create())
            {
                // The null check on ElectronicComponentId keeps null keys out of the dictionary.
                // Distinct over the constant Count of 1 leaves one row per component, so Item1 is
                // only 1 or 0.
                var pendingChangesQueryResult =
                    uow.Context.EntityChanges.Where(ec => ec.ElectronicComponentId != null && ec.LockingplanId == lockinplanId)
                        .IsPendingChange()
                        .Select(ec => new
                                      {
                                          ec.ElectronicComponentId,
                                          Count = 1
                                      })
                        .Distinct();

                // Transfers with status Erledigt or Uebertragung are grouped by component and job
                // number, so each job is counted once. Example: transfers of job 7 (three rows)
                // and job 9 (one row) give Item2 = 2.
                var jobTransfersQueryResult =
                    uow.Context.JobTransfers.Where(
                        jt => jt.ElectronicComponent != null && jt.LockingplanId == lockinplanId
                              && (jt.JobTransferStatusId == (int)JobTransferStatus.Erledigt
                                  || jt.JobTransferStatusId == (int)JobTransferStatus.Uebertragung))
                        .GroupBy(
                            jt =>
                            new
                            {
                                ElectronicComponentId = jt.ElectronicComponentId,
                                JobNumber = jt.JobNumber
                            })
                        .Select(
                            jtGroup =>
                            new
                            {
                                Id = jtGroup.Key.ElectronicComponentId,
                                jtGroup.Key.JobNumber,
                                Count = jtGroup.Count()
                            });

                // Keys are unique after the Distinct, so ToDictionary does not meet duplicates
                // here.
                Dictionary<int?, Tuple<int, int>> resultDictionary =
                    pendingChangesQueryResult.ToDictionary(
                        i => i.ElectronicComponentId,
                        i => new Tuple<int, int>(i.Count, 0));

                // ToList executes the query while the unit of work is open. Each group adds one to
                // Item2.
                foreach (var jobtransfer in jobTransfersQueryResult.ToList())
                {
                    if (resultDictionary.Keys.Contains(jobtransfer.Id))
                    {
                        resultDictionary[jobtransfer.Id] =
                            new Tuple<int, int>(
                                resultDictionary[jobtransfer.Id].Item1,
                                resultDictionary[jobtransfer.Id].Item2 + 1);
                    }
                    else
                    {
                        // A component with jobs but no pending change starts at Item1 = 0.
                        resultDictionary.Add(jobtransfer.Id, new Tuple<int, int>(0, 1));
                    }
                }

                return resultDictionary;
            }
        }

        /// <summary>
        /// A profile is listed if it allows the component directly or through a door group, unless
        /// it denies that component. A deny always overrides an allow.
        /// </summary>
        public IEnumerable<AccessProfileDetailsItem> GetAuthorizedAccessProfiles(int electronicComponentId)
        {
            using (IUnitOfWork uow = this.uowFactory.Create())
            {
                // ToList must stay inside the using block, or the query would run against a
                // disposed context.
                return
                    uow.Context.AccessProfiles.Where(
                        ac => (ac.AllowedComponents.Any(comp => comp.Id == electronicComponentId) ||
                               ac.AllowedDoorGroups.Any(
                                   dg =>
                                   dg.ElectronicComponents.Any(
                                       elComp => elComp.Id == electronicComponentId))) &&
                              ac.DeniedComponents.All(comp => comp.Id != electronicComponentId))
                        .Select(
                            ac =>
                            new AccessProfileDetailsItem
                            {
                                Id = ac.Id,
                                Name = ac.Name,
                                Description = ac.Description,
                                MediumTimeProfile = ac.MediumTimeProfile.Name,
                                StartDate = ac.StartDate,
                                EndDate = ac.EndDate
                            })
                        .ToList();
            }
        }
    }
}
