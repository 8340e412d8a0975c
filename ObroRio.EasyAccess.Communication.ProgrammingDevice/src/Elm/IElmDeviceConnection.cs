using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using GalleTec.Protocols.Seams.Core;
using GalleTec.Protocols.Seams.Core.Command;
using GalleTec.Protocols.Seams.Core.Data;
using GalleTec.Protocols.Seams.Core.Response;

namespace ObroRio.EasyAccess.Communication.ProgrammingDevice.Elm
{
    public interface IElmDeviceConnection : IDisposable
    {
        /// <summary>
        /// The remote ip address.
        /// </summary>
        IPAddress Address { get; }

        /// <summary>
        /// Disconnect from elm.
        /// </summary>
        void Disconnect();

        /// <summary>
        /// Send status command async.
        /// </summary>
        /// <param name="facilityCode">Facility code.</param>
        /// <param name="systemCode">System code.</param>
        Task<StatusResponse> SendStatusCommandAsync(int facilityCode = 0, int systemCode = 0);

        /// <summary>
        /// Send announce message.
        /// </summary>
        Task SendAnnounceAsync();

        /// <summary>
        /// Send job transfer command.
        /// </summary>
        /// <param name="command">Job transfer command.</param>
        Task<JobTransferResponse> SendJobAsync(JobTransferCommand command);

        /// <summary>
        /// Send job delete command.
        /// </summary>
        /// <param name="identifier">Job identifier.</param>
        Task<DeleteJobResponse> SendJobDeleteAsync(JobIdentifier identifier);

        /// <summary>
        /// Send neutralize command.
        /// </summary>
        Task<NeutralizeResponse> SendNeutralizeAsync();

        /// <summary>
        /// Send reset command.
        /// </summary>
        Task<ResetResponse> SendResetAsync();

        /// <summary>
        /// Send kill media command with given media.
        /// </summary>
        /// <param name="mediumCodes">Media code list to be killed.</param>
        Task<KillMediaResponse> SendKillMediaListAsync(IEnumerable<int> mediumCodes);
    }
}
