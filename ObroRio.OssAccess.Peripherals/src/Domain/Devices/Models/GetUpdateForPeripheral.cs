using ObroRio.OssAccess.Domain.Devices.Entities.Job;
using ObroRio.OssAccess.Domain.Devices.Models;
using System.Linq;
using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Commands;
using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams;
using ObroRio.OssAccess.Domain.Devices;

namespace ObroRio.OssAccess.Peripherals.Domain.Devices.Models
{
    /// <summary>
    /// To upgrade the peripheral via the pending job created
    /// </summary>
    public class GetUpdateForPeripheral : CommunicationGenerateDeviceCommands<DoComponentJobResponse>
    {
        private readonly DoComponentJob doComponentJob;

        /// <summary>
        /// .ctor
        /// </summary>
        public GetUpdateForPeripheral(DoComponentJob doComponentJob)
        {
            this.doComponentJob = doComponentJob;
        }

        /// <summary>
        /// builds a result object
        /// </summary>
        public override DoComponentJobResponse BuildResponseObject()
        {
            // Always a fresh empty response; the job's outcome is not carried in it.
            return new DoComponentJobResponse();
        }

        /// <summary>
        /// gets list of commands from the job
        /// </summary>
        public override ICommandExecutionList GetListOfCommandsFromDataAccess()
        {
            return doComponentJob.ComponentCommands.ToCommandExecutionList(PeripheralCommandFactory.Instance);
        }
    }
}
