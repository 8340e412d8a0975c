/*
 * Handles a media jobs results response. Process builds and parses a GetMediaJobsResultsResponse,
 * then passes its JobResults to the inherited ProcessJobResults with null as the second argument.
 * The parsed response is returned. The constructor forwards its dependencies unchanged, and
 * IsMediumJob is fixed to true.
 */
using System.Xml.Linq;
using Autofac;
using ObroRio.EasyAccess.Communication.Job.JobErrors;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.Devices;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.Helpers;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.Packets;
using ObroRio.EasyAccess.Common.Services;

namespace ObroRio.EasyAccess.Communication.ProgrammingDevice.ProcessResponse
{
    public class GetMediaJobsResultsProcessor : JobsResultsProcessor, IProcessResponse
    {
        public GetMediaJobsResultsProcessor(ISeaDevice seaDevice, ILoggingManager loggingManager, IJobErrorReport jobErrorReport, ILifetimeScope scope) :
            base(seaDevice, loggingManager, jobErrorReport, scope)
        { }

        /// <summary>
        /// Fixed at true for this processor; this is the value the base class sees through the
        /// override.
        /// </summary>
        protected override bool IsMediumJob
        {
            get { return true; }
        }

        #region IProcessResponse

        public PacketBaseRx Process(PacketBaseTx requestCall, XElement responseData)
        {
            var response = new GetMediaJobsResultsResponse(responseData);
            response.Parse();

            // process job results
            ProcessJobResults(response.JobResults, null);

            return response;
        }

        #endregion
    }
}
