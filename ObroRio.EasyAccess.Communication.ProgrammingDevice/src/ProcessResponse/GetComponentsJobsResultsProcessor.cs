namespace ObroRio.EasyAccess.Communication.ProgrammingDevice.ProcessResponse
{
    using System.Xml.Linq;

    using Autofac;

    using Common.Services;

    using Job.JobErrors;

    using Packets;

    using Devices;

    /// <summary>
    /// Processes the component jobs results response of the current device.
    /// </summary>
    public class GetComponentsJobsResultsProcessor : JobsResultsProcessor, IProcessResponse
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GetComponentsJobsResultsProcessor"/> class. 
        /// </summary>
        /// <param name="seaDevice">
        /// Device associated with connection.
        /// </param>
        /// <param name="loggingManager">
        /// Logging manager.
        /// </param>
        /// <param name="jobErrorReport">
        /// Which interprets device program job errors.
        /// </param>
        /// <param name="scope">
        /// Inherited service scope.
        /// </param>
        public GetComponentsJobsResultsProcessor(
            ISeaDevice seaDevice,
            ILoggingManager loggingManager,
            IJobErrorReport jobErrorReport,
            ILifetimeScope scope)
            : base(seaDevice, loggingManager, jobErrorReport, scope)
        {
        }

        /// <summary>
        /// Indicates if currently processing 'medium' or 'component' job results.  
        /// </summary>
        protected override bool IsMediumJob
        {
            get { return false; }
        }

        /// <summary>
        /// Contains the implementation for the job results response packet processing.
        /// </summary>
        /// <param name="requestCall">
        /// The original request to process the response data against.
        /// </param>
        /// <param name="responseData">
        /// The <see cref="XElement"/> containing the response data from the request call.
        /// </param>
        /// <returns>
        /// A <see cref="PacketBaseRx"/> implementation which matches the request call given.
        /// </returns>
        public PacketBaseRx Process(PacketBaseTx requestCall, XElement responseData)
        {
            // Parsing must finish before the job results can be handed to the shared processing.
            var getComponentsJobResult = new GetComponentsJobsResultsResponse(responseData);
            getComponentsJobResult.Parse();

            this.ProcessJobResults(getComponentsJobResult.JobResults);

            return getComponentsJobResult;
        }
    }
}
