/*
 * Handles a time profile access-profile assignment. The generator turns the request's job
 * modifications into entity change records stamped with the user, the locking plan and the current
 * local time, and each record is added to the request's unit-of-work context. Any exception,
 * including a cast of the wrong request type, is returned as a fail response.
 */
using ObroRio.EasyAccess.Common.Services.Changes;
using System;
using System.Data.Entity;
namespace ObroRio.EasyAccess.Data.WriteStore.TimeProfiles
{
    public class TimeProfileAssignAccessProfilesHandler
        : ICommandHandler
    {
        private readonly IJobChangeGenerator changeGenerator;

        public TimeProfileAssignAccessProfilesHandler( IJobChangeGenerator changeGenerator )
        {
            this.changeGenerator = changeGenerator;
        }

        #region ICommandHandler Members

        public IResponse Handle( IRequest request )
        {
            try
            {
                TimeProfileAssignAccessProfilesRequest req = (TimeProfileAssignAccessProfilesRequest)request;

                // The current setting is kept so it can be put back after the loop. With automatic
                // detection off, each Add skips a scan of every tracked entity.
                bool autoDetect = req.UnitOfWork.Context.Configuration.AutoDetectChangesEnabled;

                req.UnitOfWork.Context.Configuration.AutoDetectChangesEnabled = false;

                foreach( var entityChange in
                    changeGenerator.GenerateChanges( req.Modifications, req.Username, req.LockingplanId, DateTime.Now ) )
                {
                    req.UnitOfWork.Context.EntityChanges.Add( entityChange );
                }

                req.UnitOfWork.Context.Configuration.AutoDetectChangesEnabled = autoDetect;

                return new CommandSuccessResponse( req.RequestId );
            }
            catch( Exception ex )
            {
                // The untyped request supplies the id, since a failed cast leaves no typed request
                // to read.
                return new CommandFailResponse( request.RequestId, ex );
            }
        }
        #endregion
    }
}
