/*
 * Turns job modifications into change records and adds them to a unit of work supplied in the
 * request, without saving. Handle switches off change auto-detection while it adds the generated
 * changes to EntityChanges, then restores the setting it found. It returns a success response, or
 * a fail response with the request id if anything throws.
 */
using System;
using System.Data.Entity;

namespace ObroRio.EasyAccess.Data.WriteStore.Components
{
    using ObroRio.EasyAccess.Common.Services.Changes;
    using ObroRio.EasyAccess.Data.DataLayer.Repositories;

    public class ElectronicComponentDetailMutationHandler : ICommandHandler
    {
        private readonly IJobChangeGenerator changeGenerator;
        public ElectronicComponentDetailMutationHandler(IJobChangeGenerator changeGenerator)
        {
            this.changeGenerator = changeGenerator;
        }

        public IResponse Handle(IRequest request)
        {
            try
            {
                var modificationRequest = (ElectronicComponentDetailMutationRequest)request;

                // Remembering the caller's setting lets the handler put the context back as it was
                // once the changes are added.
                bool isAutoDetectChangesEnabled = modificationRequest.UnitOfWork.Context.Configuration.AutoDetectChangesEnabled;
                modificationRequest.UnitOfWork.Context.Configuration.AutoDetectChangesEnabled = false;

                // One timestamp taken from DateTime.Now is passed for the whole set of
                // modifications.
                var changes = this.changeGenerator.GenerateChanges(
                    modificationRequest.Modifications,
                    modificationRequest.Username,
                    modificationRequest.LockingplanId,
                    DateTime.Now);

                foreach (var change in changes)
                {   
                    modificationRequest.UnitOfWork.Context.EntityChanges.Add(change);
                }

                modificationRequest.UnitOfWork.Context.Configuration.AutoDetectChangesEnabled = isAutoDetectChangesEnabled;

                // Nothing is saved here; the caller owns the unit of work and decides when to save
                // it.
                return new CommandSuccessResponse(modificationRequest.RequestId);
            }
            catch (Exception ex)
            {
                return new CommandFailResponse(request.RequestId, ex);
            }
        }
    }
}
