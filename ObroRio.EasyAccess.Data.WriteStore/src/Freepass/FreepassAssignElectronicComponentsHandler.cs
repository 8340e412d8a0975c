/*
 * Turns a freepass assignment request into entity change records and adds them to the unit-of-work
 * context that the request carries. Any exception, including one from casting a request of the
 * wrong type, comes back as a CommandFailResponse instead of being thrown.
 */
using ObroRio.EasyAccess.Common.Services.Changes;
using System;
using System.Data.Entity;
namespace ObroRio.EasyAccess.Data.WriteStore.Freepass
{
    public class FreepassAssignElectronicComponentsHandler
        : ICommandHandler
    {
        private readonly IJobChangeGenerator changeGenerator;

        public FreepassAssignElectronicComponentsHandler( IJobChangeGenerator changeGenerator )
        {
            this.changeGenerator = changeGenerator;
        }

        #region ICommandHandler Members
        
        public IResponse Handle( IRequest request )
        {
            try
            {
                FreepassAssignElectronicComponentsRequest req = (FreepassAssignElectronicComponentsRequest)request;

                // The caller's setting is saved here and restored after the loop. While it is off,
                // Entity Framework does not rescan every tracked entity on each Add.
                bool autoDetect = req.UnitOfWork.Context.Configuration.AutoDetectChangesEnabled;

                req.UnitOfWork.Context.Configuration.AutoDetectChangesEnabled = false;

                // DateTime.Now is read once, so every change from this call gets the same local
                // timestamp.
                foreach( var entityChange in changeGenerator.GenerateChanges( req.Modifications, req.Username, req.LockingplanId, DateTime.Now ) )
                {
                    req.UnitOfWork.Context.EntityChanges.Add( entityChange );
                }

                req.UnitOfWork.Context.Configuration.AutoDetectChangesEnabled = autoDetect;

                return new CommandSuccessResponse( req.RequestId );
            }
            catch( Exception ex )
            {
                // The id comes from the untyped request, because a failed cast leaves no typed
                // request to read it from.
                return new CommandFailResponse( request.RequestId, ex );
            }
        }
        #endregion
    }
}
