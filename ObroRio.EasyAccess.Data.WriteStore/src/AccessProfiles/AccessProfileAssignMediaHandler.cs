/*
 * Generates change records from the request's job modifications, stamped with the current local
 * time, and adds them to the context of the unit of work given in the request. The save is left to
 * the owner of that unit of work, and any failure comes back as a fail response.
 */
using ObroRio.EasyAccess.Common.Services.Changes;
using System;

namespace ObroRio.EasyAccess.Data.WriteStore.AccessProfiles
{
    public class AccessProfileAssignMediaHandler : ICommandHandler
    {
        private readonly IJobChangeGenerator changeGenerator;

        public AccessProfileAssignMediaHandler(IJobChangeGenerator changeGenerator)
        {
            this.changeGenerator = changeGenerator;
        }
        public IResponse Handle(IRequest request)
        {
            try
            {
                var command = (AccessProfileAssignMediaRequest)request;

                // The earlier detection setting is kept so that it can be restored once every
                // change has been added.
                var currentState = command.UnitOfWork.Context.Configuration.AutoDetectChangesEnabled;
                command.UnitOfWork.Context.Configuration.AutoDetectChangesEnabled = false;

                var changes = changeGenerator.GenerateChanges(command.Modifications, command.Username, command.LockingplanId, DateTime.Now);

                foreach (var change in changes)
                {
                    command.UnitOfWork.Context.EntityChanges.Add(change);
                }

                command.UnitOfWork.Context.Configuration.AutoDetectChangesEnabled = currentState;

                return new CommandSuccessResponse(command.RequestId);
            }
            catch (Exception exc)
            {
                // request is read here because the cast to the media request may be the step that
                // failed.
                return new CommandFailResponse(request.RequestId, exc);
            }
        }
    }
}
