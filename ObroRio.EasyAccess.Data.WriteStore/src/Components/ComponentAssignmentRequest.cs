/*
 * Turns a component assignment request's job modifications into entity changes and adds them to
 * the request's unit-of-work context without saving them. The request carries the locking plan,
 * user name, modifications and the unit of work, and the handler reads all of these from it. Any
 * exception, including a failed cast of the incoming request, becomes a fail response rather than
 * propagating.
 */
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Changes;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.Model.Jobs;
using ObroRio.EasyAccess.Data.WriteStore.Common;
using System;
using System.Collections.Generic;

namespace ObroRio.EasyAccess.Data.WriteStore.Components
{
    public class ComponentAssignmentRequest : JobModificationRequestBase
    {
        public ComponentAssignmentRequest(int lockingplanId, string username, 
            IUnitOfWork uow, IEnumerable<IJobModification> modifications) : 
            base(lockingplanId, username, modifications)
        {
            UnitOfWork = uow;
        }

        public IUnitOfWork UnitOfWork { get; private set; }
    }

    public class ComponentAssignmentHandler : ICommandHandler
    {
        private readonly IJobChangeGenerator changeGenerator;

        public ComponentAssignmentHandler(IJobChangeGenerator changeGenerator)
        {
            this.changeGenerator = changeGenerator;
        }

        public IResponse Handle(IRequest request)
        {
            try
            {
                // A request of another type throws here and ends up as a CommandFailResponse.
                var req = (ComponentAssignmentRequest)request;
                
                // The current setting is saved so that it can be put back after the bulk add.
                var detectChanges = req.UnitOfWork.Context.Configuration.AutoDetectChangesEnabled;
                // With auto-detection off, each Add below skips a change scan of the whole
                // context.
                req.UnitOfWork.Context.Configuration.AutoDetectChangesEnabled = false;
                var changes = changeGenerator.GenerateChanges(
                    req.Modifications, 
                    req.Username,
                    req.LockingplanId,
                    DateTime.Now);
                foreach (var change in changes)
                {
                    req.UnitOfWork.Context.EntityChanges.Add(change);
                }
                // This restore runs only on the success path; an exception thrown above leaves
                // auto-detection disabled.
                req.UnitOfWork.Context.Configuration.AutoDetectChangesEnabled = detectChanges;

                return new CommandSuccessResponse(req.RequestId);
            }
            catch (Exception ex)
            {
                return new CommandFailResponse(request.RequestId, ex);
            }
        }
    }
}
