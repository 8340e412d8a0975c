/*
 * Reads job-related data per call, each in its own unit of work. It returns the code of a
 * standard-use electronic medium and the job transfers of a locking plan filtered by fixed type
 * and status ids.
 */
namespace ObroRio.EasyAccess.Data.ReadStore.Jobs;

using Autofac;

using Model.Jobs;

using DataLayer.Repositories;

using System.Collections.Generic;
using System.Linq;


public class VntDeviceManagerQuery : IVntDeviceManagerQuery
{
    private readonly IUnitOfWorkFactory uowFactory;

    public VntDeviceManagerQuery(IUnitOfWorkFactory uowFactory)
    {
        this.uowFactory = uowFactory;
    }


    public int? GetMediumCode(int mediumId)
    {
        using (var uow = uowFactory.Create())
        {
            // Only StandardUseElectronicMedium rows count; the result is null when none has this
            // id, and SingleOrDefault throws if several match.
            return uow.Context.Media.OfType<Model.Media.StandardUseElectronicMedium>().Where(em => em.Id == mediumId).Select(em => em.MediumCode).SingleOrDefault();
        }
    }

    public IEnumerable<JobTransfer> GetAllMediaJobTransfersForLockingplan(int lockinplanId)
    {
        using (var uow = uowFactory.Create())
        {
            // Job type 1 and status 3 are fixed filters; ToList runs the query before disposal.
            return uow.Context.JobTransfers.Where(jt => jt.LockingplanId == lockinplanId && jt.JobTypeId == 1 && jt.JobTransferStatusId == 3).ToList();
        }
    }
}
