/*
 * Declares a disposable peripheral link. Peripheral commands go through SendReceiveAsync, and
 * unrequested indications arrive through IndicationReceived. IsConnected, Connected and
 * Disconnected expose the link's status.
 */
using GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Commands;
using GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Responses;
using GalleTec.Protocols.SepProtocol.Peripheral.Master;
using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands;
using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Indications;
using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses;
using GalleTec.Utility.Core;

namespace ObroRio.OssAccess.Domain.Communication;

public interface IPeripheralConnectionHandler : IDisposable
{
    event EventHandler Connected;
    event EventHandler Disconnected;
    event EventHandler<DataEventArgs<PeripheralIndicationBase>> IndicationReceived;

    bool IsConnected { get; }
    void Start();
    Task<TResponse> SendReceiveAsync<TResponse>(PeripheralCommandBase command)
        where TResponse : PeripheralResponseBase, new();
    /// <summary>
    /// The component link returned here carries DeviceCommand telegrams and answers with
    /// DeviceResponse subtypes, separate from the peripheral's own commands.
    /// </summary>
    Task<IComponentConnectionHandler<DeviceResponse, DeviceCommand>> OpenComponentConnectionAsync(
        ComponentConnectionSettingsOss settings);
}
