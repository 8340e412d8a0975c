using Autofac;
using Autofac.Core.Lifetime;
using ObroRio.EasyAccess.Common.Services.Infrastructure;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ObroRio.EasyAccess.Data.WriteStore
{
    /// <summary>
    /// Resolves handlers by the request's type name, so each request class needs a handler
    /// registered under exactly that name in WriteStoreModule.
    /// </summary>
    public class CommandBus
        : ICommandBus
    {
        private ILifetimeScope scope;

        public CommandBus( ILifetimeScope scope )
        {
            this.scope = scope;
        }

        #region ICommandBus Members

        internal ICommandHandler GetHandler( IRequest request )
        {
            // Only the simple name is used, so two request classes with the same name in different
            // namespaces would share one handler registration.
            var typeName = request.GetType().Name;

            if( scope.IsRegisteredWithName<ICommandHandler>( typeName ) )
                return scope.ResolveNamed<ICommandHandler>( typeName );

            throw new NotImplementedException( string.Format( "Could not find a handler implementation for request type {0}", typeName ) );
        }

        public Task<IResponse> Send( IRequest request )
        {
            if( request == null )
                throw new ArgumentNullException( "request" );

            // The handler is resolved before the task starts, so a missing registration throws
            // here on the caller's thread rather than inside the task.
            var handler = GetHandler( request );

            return Task.Factory.StartNew( () =>
            {
                return handler.Handle( request );
            } );
        }

        /// <summary>
        /// The callback runs on a pool thread, not the caller's; if the handler throws, reading
        /// Result inside the continuation throws and that exception is not observed by anyone.
        /// </summary>
        public void Send( IRequest request, Action<IResponse> action )
        {
            if( request == null )
                throw new ArgumentNullException( "request" );

            if( action == null )
                throw new ArgumentNullException( "action" );

            var handler = GetHandler( request );

            // Call the appropriate handler in a new task and then call the callback when it returns
            Task.Factory.StartNew( () =>
            {
                return handler.Handle( request );
            } ).ContinueWith( ( response ) =>
            {
                action( response.Result );
            } );
        }

        /// <summary>
        /// Runs the requests in order and hands the callback only the last response; requests must
        /// not be null, since Count is called before any check.
        /// </summary>
        public void Send( IEnumerable<IRequest> requests, Action<IResponse> action )
        {
            if( requests.Count() < 1 )
                throw new ArgumentException( "There must be at least one request in the list.", "requests" );

            if( action == null )
                throw new ArgumentNullException( "action" );

            var firstRequest = requests.First();

            // Ensure we've got a handler registered for all requests
            GetHandler( firstRequest );

            var runner = new SequenceRunner();

            // Start the sequence in a new thread, so as to free up the calling thread.
            Task.Factory.StartNew( () =>
                {
                    // Passing GetHandler resolves a fresh handler for every request in the
                    // sequence.
                    return runner.RunCommandSequence( requests, GetHandler );
                } )
                .ContinueWith( ( response ) =>
                {
                    action( response.Result );
                } );
        }

        private class SequenceRunner
        {
            /// <summary>
            /// Performs a command request sequence.
            /// Returns the last response in the sequence.
            /// May exit early if there is a Fail response.
            /// </summary>
            /// <param name="requets">The sequence of requests to run.</param>
            /// <param name="getHandler">A function which retrieves a handler, given the request.</param>
            public IResponse RunCommandSequence( IEnumerable<IRequest> requets, Func<IRequest, ICommandHandler> getHandler )
            {
                // Stays null only when the sequence is empty, which the caller already rejects.
                IResponse lastValidResponse = null;

                foreach( var request in requets )
                {
                    var response = getHandler( request ).Handle( request );

                    lastValidResponse = response;

                    // A fail response stops the sequence, so the requests after it never run and
                    // the fail response is the one returned.
                    if( response is CommandFailResponse )
                        break;
                }

                return lastValidResponse;
            }
        }

        #endregion
    }
}
