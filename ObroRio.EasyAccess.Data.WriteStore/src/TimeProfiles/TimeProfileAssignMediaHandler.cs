/*
 * Turns a time profile media assignment request into entity change records and adds them to the
 * request's unit-of-work context. Failures of any kind, the cast included, are returned as a
 * CommandFailResponse that carries the caught exception.
 */
using Autofac;
using ObroRio.EasyAccess.Common.Services.Changes;
using System;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
namespace ObroRio.EasyAccess.Data.WriteStore.TimeProfiles
{
    public class TimeProfileAssignMediaHandler
        : ICommandHandler
    {
        private readonly IJobChangeGenerator changeGenerator;

        public TimeProfileAssignMediaHandler( IJobChangeGenerator changeGenerator )
        {
            this.changeGenerator = changeGenerator;
        }

        #region ICommandHandler Members

        public IResponse Handle( IRequest request )
        {
            try
            {
                TimeProfileAssignMediaRequest req = (TimeProfileAssignMediaRequest)request;

                // The caller's value is saved so it can be restored after the loop. Turning
                // detection off stops Entity Framework from scanning all tracked entities on every
                // Add.
                bool autoDetect = req.UnitOfWork.Context.Configuration.AutoDetectChangesEnabled;

                req.UnitOfWork.Context.Configuration.AutoDetectChangesEnabled = false;

                // Every change produced here shares one timestamp, because DateTime.Now is
                // evaluated once as an argument.
                foreach( var entityChange in changeGenerator.GenerateChanges( req.Modifications, req.Username, req.LockingplanId, DateTime.Now ) )
                {
                    req.UnitOfWork.Context.EntityChanges.Add( entityChange );
                }

                req.UnitOfWork.Context.Configuration.AutoDetectChangesEnabled = autoDetect;

                return new CommandSuccessResponse( req.RequestId );
            }
            catch( Exception ex )
            {
                return new CommandFailResponse( request.RequestId, ex );
            }
        }
        #endregion
    }
}
