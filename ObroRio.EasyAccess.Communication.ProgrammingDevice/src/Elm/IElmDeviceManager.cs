using System;
using System.Threading.Tasks;
using System.Net;
using ObroRio.DdcpService.Common;

namespace ObroRio.EasyAccess.Communication.ProgrammingDevice.Elm
{
    /// <summary>
    /// Elms are addressed in two ways: announce and set-configuration messages take a DDCP address
    /// string, while connections take an IP address. The announce and set-configuration sends
    /// return void, so the caller gets no delivery result. IsSynchronizing covers the whole
    /// process, while IsElmSynchronizing and RemoveFromSynchronization work on one elm by its int
    /// id.
    /// </summary>
    public interface IElmDeviceManager
    {
        /// <summary>
        /// Determines if a synchronization process is running right now.
        /// </summary>
        bool IsSynchronizing { get; }

        /// <summary>
        /// Search elms on the network.
        /// </summary>
        /// <param name="timeout">Amount of time to search elms.</param>
        Task<GetInformationResponse[]> SearchElmsAsync(TimeSpan timeout);

        /// <summary>
        /// Send informative message to a elm.
        /// </summary>
        /// <param name="ddcpAddress">Destination of the elm that should receive the message.</param>
        void SendAnnounce(string ddcpAddress);

        /// <summary>
        /// Send set configuration message to a elm.
        /// </summary>
        /// <param name="ddcpAddress">Destination of the elm that should receive the message.</param>
        /// <param name="request">Set configuration info.</param>
        void SendSetConfiguration(string ddcpAddress, SetConfigurationRequest request);

        /// <summary>
        /// Creates a connection to a elm.
        /// </summary>
        /// <param name="address">Remote address of the elm.</param>
        Task<IElmDeviceConnection> CreateConnectionAsync(IPAddress address);

        /// <summary>
        /// Determines if the elm with the given id is currently synchronized.
        /// </summary>
        /// <param name="id">Id of the elm.</param>
        bool IsElmSynchronizing(int id);

        /// <summary>
        /// Remove an elm from the synchronization process.
        /// </summary>
        /// <param name="id">Id of the elm.</param>
        void RemoveFromSynchronization(int id);
    }
}
