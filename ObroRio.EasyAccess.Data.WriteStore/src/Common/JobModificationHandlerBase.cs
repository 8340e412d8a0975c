/*
 * Handles job-modification requests with a unit of work of its own. It creates the unit of work,
 * adds the generated changes, saves them in one call, and disposes it when the using block ends.
 * Any exception, including one from a request that is not a JobModificationRequestBase, becomes a
 * fail response with the request's id.
 */
using System;
using ObroRio.EasyAccess.Common.Services.Changes;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;

namespace ObroRio.EasyAccess.Data.WriteStore.Common
{
    public abstract class JobModificationHandlerBase
    {
        private readonly IJobChangeGenerator changeGenerator;
        private readonly IUnitOfWorkFactory unitOfWorkFactory;

        protected JobModificationHandlerBase(IJobChangeGenerator changeGenerator, IUnitOfWorkFactory unitOfWorkFactory)
        {
            this.changeGenerator = changeGenerator;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public IResponse Handle(IRequest request)
        {
            try
            {
                var modificationRequest = (JobModificationRequestBase)request;
                using (var uow = unitOfWorkFactory.Create())
                {
                    var changes = changeGenerator.GenerateChanges(modificationRequest.Modifications, modificationRequest.Username, modificationRequest.LockingplanId, DateTime.Now);

                    // Detection stays off until the unit of work is disposed. The using block
                    // disposes it right after the save.
                    uow.Context.Configuration.AutoDetectChangesEnabled = false;

                    foreach (var change in changes)
                    {
                        uow.Context.EntityChanges.Add(change);
                    }

                    // A single save commits every added change together.
                    uow.SaveChanges();
                }

                return new CommandSuccessResponse(modificationRequest.RequestId);
            }
            catch (Exception exc)
            {
                return new CommandFailResponse(request.RequestId, exc);
            }
        }
    }
}
