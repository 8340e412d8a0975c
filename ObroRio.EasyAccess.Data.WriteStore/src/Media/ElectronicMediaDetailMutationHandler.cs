/*
 * Casts the request, turns its job modifications into change records through the job change
 * generator and adds each record to the EntityChanges set of the caller's unit of work, leaving
 * the save to the caller.
 */
using System;
using ObroRio.EasyAccess.Common.Services.Changes;

namespace ObroRio.EasyAccess.Data.WriteStore.Media
{
    /// <summary>
    /// Adds the change records for medium detail edits to the unit of work supplied by the caller;
    /// nothing is saved here.
    /// </summary>
    public class ElectronicMediaDetailMutationHandler : ICommandHandler
    {
        private readonly IJobChangeGenerator changeGenerator;

        public ElectronicMediaDetailMutationHandler(IJobChangeGenerator changeGenerator)
        {
            this.changeGenerator = changeGenerator;
        }

        public IResponse Handle(IRequest request)
        {
            try
            {
                var command = (ElectronicMediaDetailMutationRequest)request;

                // The caller's AutoDetectChangesEnabled value is kept and put back after the adds,
                // so the Add calls skip change detection.
                var currentState = command.UnitOfWork.Context.Configuration.AutoDetectChangesEnabled;
                command.UnitOfWork.Context.Configuration.AutoDetectChangesEnabled = false;

                foreach (var change in changeGenerator.GenerateChanges(command.Modifications, command.Username, command.LockingplanId, DateTime.Now))
                {
                    command.UnitOfWork.Context.EntityChanges.Add(change);
                }

                command.UnitOfWork.Context.Configuration.AutoDetectChangesEnabled = currentState;

                return new CommandSuccessResponse(command.RequestId);
            }
            catch (Exception exc)
            {
                // Any failure, including a request of another type, becomes a fail response
                // carrying the exception.
                return new CommandFailResponse(request.RequestId, exc);
            }
        }
    }
}
