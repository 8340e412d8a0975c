using System;
using System.Threading.Tasks;
using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands;
using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Indications;
using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses;
using GalleTec.Utility.Core;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Master
{
    /// <summary>
    /// The connection to the peripheral itself. Start opens it; Dispose closes it.
    /// </summary>
    public interface IPeripheralConnectionManager : IConnectionManager<PeripheralCommandBase, PeripheralResponseBase>, IDisposable
    {
        /// <summary>
        /// Raised for the telegrams the peripheral sends without a command before them.
        /// </summary>
        event EventHandler<DataEventArgs<PeripheralIndicationBase>> IndicationReceived;

        void Start();

        Task<TResponse> SendReceiveAsync<TResponse>(PeripheralCommandBase command) where TResponse : PeripheralResponseBase, new();

        Task<TResponse> SendReceive<TResponse>(PeripheralCommandBase command) where TResponse : PeripheralResponseBase, new();
    }
}
