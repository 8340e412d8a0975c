/*
 * Specialises the inherited job results processing for results tied to a mutation medium id,
 * passing that id to the inherited overload and overriding IsMediumJob with false.
 */
using Autofac;
using GalleTec.Protocols.Seams.Client;
using ObroRio.EasyAccess.Common.Core;
using System;
using System.Collections.Generic;

namespace ObroRio.EasyAccess.Communication.ProgrammingDevice.ProcessResponse
{
    public class MutationMediumJobResultsProcessor : JobsResultsProcessor
    {
        public MutationMediumJobResultsProcessor(ObroRio.EasyAccess.Communication.ProgrammingDevice.Devices.ISeaDevice seaDevice, ObroRio.EasyAccess.Common.Services.ILoggingManager loggingManager, ObroRio.EasyAccess.Communication.Job.JobErrors.IJobErrorReport jobErrorReport, Autofac.ILifetimeScope scope) : base(seaDevice, loggingManager, jobErrorReport, scope)
        {
        }
        protected override System.Boolean IsMediumJob { get { return false; } }
        public void ProcessJobResults(System.Collections.Generic.IList<ObroRio.EasyAccess.Communication.Job.CommandResponses.JobResult> results, System.Int32 mutationMediumId)
        {
            // The cast to int? keeps overload resolution from choosing this method, whose
            // parameter is int, so the inherited overload is called. Without the cast, the call
            // would recurse into this method.
            ProcessJobResults(results, (int?)mutationMediumId);
        }
    }
}
