/*
 * Pairs a batch of job modifications with the caller's unit of work, so that the handler writes
 * its changes into that shared context.
 */
using System.Collections.Generic;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.WriteStore.Common;

namespace ObroRio.EasyAccess.Data.WriteStore.Calendars
{
    public class CalendarAssignElectronicComponentsRequest : JobModificationRequestBase
    {
        public CalendarAssignElectronicComponentsRequest(int lockingplanId, string username, IUnitOfWork uow, IEnumerable<IJobModification> modifications)
            : base(lockingplanId, username, modifications)
        {
            UnitOfWork = uow;
        }

        public IUnitOfWork UnitOfWork { get; private set; }
    }
}
