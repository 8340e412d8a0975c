using System;
using System.Linq;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;

namespace ObroRio.EasyAccess.Data.WriteStore.MediaDepot
{
    /// <summary>
    /// Deletes a media depot no medium is kept in. Media that only name it as their former depot
    /// lose that reference in the same save.
    /// </summary>
    public class MediaDepotHandler : ICommandHandler
    {
        private readonly IUnitOfWorkFactory unitOfWorkFactory;

        public MediaDepotHandler(IUnitOfWorkFactory unitOfWorkFactory)
        {
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public IResponse Handle(IRequest request)
        {
            try
            {
                var command = (MediaDepotRequest)request;
                using (var uow = unitOfWorkFactory.Create())
                {
                    foreach (var medium in uow.Context.Media.Where(m => m.OldDepotId == command.MediaDepotId).ToList())
                    {
                        medium.OldDepotId = null;
                    }

                    uow.Context.Depots.Remove(uow.Context.Depots.Single(d => d.Id == command.MediaDepotId));
                    uow.SaveChanges(command.LockingplanId);
                }

                return new CommandSuccessResponse(command.RequestId);
            }
            catch (Exception exc)
            {
                return new CommandFailResponse(request.RequestId, exc);
            }
        }
    }
}
