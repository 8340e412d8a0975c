/*
 * Reads a peripheral's identity through one device communication handler and packs the replies
 * into a Peripheral object. SendListOfForSendCommands sends the serial-number, identification and
 * LEGIC-info commands in that order. It then sends one launch-stamp command per slot and builds
 * the Peripheral from all the replies. BuildResponseObject only hands back what that call stored,
 * so it returns null until SendListOfForSendCommands has finished.
 */
using NLog;
using GalleTec.Utility.Logging;
using ObroRio.OssAccess.Domain.Devices.Models;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ObroRio.OssAccess.Domain.Devices;
using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands;
using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses;

namespace ObroRio.OssAccess.Peripherals.Domain.Devices.Models
{
    /// <summary>
    /// To read OSS information from the peripheral
    /// </summary>
    public class GetPeripheral : CommunicationGenerateDeviceCommands<Peripheral>
    {
        private readonly Logger logger;
        /// <summary>
        /// Assigned only after every request in SendListOfForSendCommands has returned, so it stays
        /// null before that call or if any awaited request throws.
        /// </summary>
        private Peripheral peripheral;

        public GetPeripheral()
        {
            logger = LogHelper.GetLogger(GetType());
        }

        /// <summary>
        /// builds the Response object
        /// </summary>
        public override Peripheral BuildResponseObject()
        {
            return peripheral;
        }

        /// <summary>
        /// Each request is awaited before the next one is sent, so the telegrams go out strictly
        /// one after another. FinishedSucceed is returned whenever all of them come back, because
        /// this method does not check the content of any reply.
        /// </summary>
        public override async Task<WorkflowCommandsReturnCode> SendListOfForSendCommands(IDeviceCommunicationHandler deviceCommunication)
        {
            var serial = await deviceCommunication.SendReceiveAsync<ReadSerialNumberResponse>(new ReadSerialNumberCommand());
            string serialNumber = serial.SerialNumber;

            var ident = await deviceCommunication.SendReceiveAsync<ReadIdentificationResponse>(new ReadIdentificationCommand());

            var legic = await deviceCommunication.SendReceiveAsync<ReadLegicInfoResponse>(new ReadLegicInfoCommand());

            var stamps = await GetStampsAsync(deviceCommunication);
            peripheral = new Peripheral(serialNumber, ident.FirmwareVersion, legic.LegicOsInfo.OsVersionText, legic.LegicOsInfo.OsProductId, stamps);

            return WorkflowCommandsReturnCode.FinishedSucceed;
        }

        /// <summary>
        /// Keeps only the stamps whose IsValid is true, so the array can be shorter than
        /// Peripheral.NumberOfLegicLaunchData or even empty.
        /// </summary>
        private async Task<LegicLaunchData[]> GetStampsAsync(IDeviceCommunicationHandler deviceCommunication)
        {
            return await GetStampsAsyncInternal(deviceCommunication)
                .Where(a => a.IsValid)
                .ToArrayAsync();
        }

        /// <summary>
        /// Sends one command per slot index, from 0 to NumberOfLegicLaunchData - 1. Because the
        /// sequence is lazy, each command is sent only when the consumer pulls the next item.
        /// </summary>
        private async IAsyncEnumerable<LegicLaunchData> GetStampsAsyncInternal(IDeviceCommunicationHandler deviceCommunication)
        {
            for (byte index = 0; index < Peripheral.NumberOfLegicLaunchData; index++)
            {
                var reply = await deviceCommunication.SendReceiveAsync<GetLaunchStampResponse>(new GetLaunchStampCommand
                {
                    Index = index
                });
                yield return new LegicLaunchData(reply.Zone, reply.RecordType, reply.StampLength, reply.OssStamp);
            }
        }
    }
}
