/*
 * Lists the door groups of one locking plan as grid rows, copying their key fields and keeping
 * each door group entity on its row. Each call opens and disposes its own unit of work from the
 * injected factory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;

namespace ObroRio.EasyAccess.Data.ReadStore.DoorGroups
{
    public class GetAllDoorGroupsForGridViewQuery : IGetAllDoorGroupsForGridViewQuery
    {
        private readonly IUnitOfWorkFactory uowFactory;

        public GetAllDoorGroupsForGridViewQuery(IUnitOfWorkFactory uowFactory)
        {
            if (uowFactory == null)
            {
                throw new ArgumentNullException("uowFactory");
            }

            this.uowFactory = uowFactory;
        }

        public IEnumerable<DoorGroupGridViewQueryItem> Execute(int lockingPlanId)
        {
            using (var uow = this.uowFactory.Create())
            {
                // ToList runs the query while the unit of work is still open; returning the
                // deferred query would run it only after disposal.
                return
                    uow.Context.DoorGroups.Where(dogr => dogr.LockingplanId == lockingPlanId)
                    .Select(dogr =>
                            new DoorGroupGridViewQueryItem
                            {
                                Id = dogr.Id,
                                DoorGroupCode = dogr.DoorGroupCode,
                                Name = dogr.Name,
                                Description = dogr.Description,
                                DoorGroup = dogr
                            })
                    .ToList();
            }
        }
    }
}
