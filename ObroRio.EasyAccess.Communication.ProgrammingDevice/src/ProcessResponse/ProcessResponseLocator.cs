/*
 * Finds the processor for a device reply through the Autofac lifetime scope, using the request
 * packet's ResponseElement as the registration name. Requests that share the name Response, such
 * as DeleteData, LoadComponentsJobs and SetDeviceDateTime, therefore resolve the same processor.
 * ResponseSubElement plays no part here.
 */
using Autofac;
using GalleTec.Protocols.Seams.Client;
using ObroRio.EasyAccess.Common.Core;
using System;
using Utility.Logging;

namespace ObroRio.EasyAccess.Communication.ProgrammingDevice.ProcessResponse
{
    public class ProcessResponseLocator : IProcessResponseLocator
    {
        private readonly Autofac.ILifetimeScope scope;
        private readonly Utility.Logging.ILogger logger;

        public ProcessResponseLocator(Autofac.ILifetimeScope scope, Utility.Logging.ILogger logger)
        {
            if (scope == null)
            {
                throw new ArgumentNullException("scope");
            }

            if (logger == null)
            {
                throw new ArgumentNullException("logger");
            }

            this.scope = scope;
            this.logger = logger;
        }

        public ObroRio.EasyAccess.Communication.ProgrammingDevice.ProcessResponse.IProcessResponse ResolveProcessor(ObroRio.EasyAccess.Communication.ProgrammingDevice.Packets.PacketBaseTx requestCall)
        {
            if (requestCall == null)
            {
                throw new ArgumentNullException("requestCall");
            }

            // Checking the registration first turns an unknown name into a logged warning and a
            // null result instead of an exception from ResolveNamed, so callers must handle null.
            if (scope.IsRegisteredWithName<IProcessResponse>(requestCall.ResponseElement))
            {
                return scope.ResolveNamed<IProcessResponse>(requestCall.ResponseElement);
            }

            logger.Warn("Cannot resolve processor for response with name: {0}", requestCall.ResponseElement);
            return null;
        }

        public MutationMediumJobResultsProcessor GetMutationMediumJobResultsProcessor()
        {
            return scope.Resolve<MutationMediumJobResultsProcessor>();
        }
    }
}
