/*
 * Turns a set of job modifications for a locking plan into entity-change records and adds them to
 * the context of the request's unit of work, answering with a success or fail response keyed by
 * the request id. Nothing here saves the context, so the added changes stay pending in that unit
 * of work.
 */
using System;
using ObroRio.EasyAccess.Common.Services.Changes;
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks;
using ObroRio.EasyAccess.Data.WriteStore.Common;

namespace ObroRio.EasyAccess.Data.WriteStore.DoorGroups
{
    public class DoorGroupDetailMutationHandler : ICommandHandler
    {
        private readonly IJobChangeGenerator changeGenerator;

        public DoorGroupDetailMutationHandler(IJobChangeGenerator changeGenerator)
        {
            this.changeGenerator = changeGenerator;
        }

        public IResponse Handle(IRequest request)
        {
            try
            {
                var typedRequest = (DoorGroupDetailMutationRequest)request;
                // Auto-detect is switched off while adding so that EF does not run DetectChanges
                // on every Add, and is then restored to the value it held before.
                var temp = typedRequest.UnitOfWork.Context.Configuration.AutoDetectChangesEnabled;
                typedRequest.UnitOfWork.Context.Configuration.AutoDetectChangesEnabled = false;

                var entityChanges = changeGenerator.GenerateChanges(typedRequest.Modifications, typedRequest.Username, typedRequest.LockingplanId, DateTime.Now);

                foreach (var entityChange in entityChanges)
                {
                    typedRequest.UnitOfWork.Context.EntityChanges.Add(entityChange);
                }

                typedRequest.UnitOfWork.Context.Configuration.AutoDetectChangesEnabled = temp;

                return new CommandSuccessResponse(typedRequest.RequestId);
            }
            catch (Exception e)
            {
                // Any failure, including a request that is not a DoorGroupDetailMutationRequest,
                // is returned as a fail response and not thrown.
                return new CommandFailResponse(request.RequestId, e);
            }
        }
    }
}
