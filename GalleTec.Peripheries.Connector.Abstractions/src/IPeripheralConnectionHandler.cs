/*
 * Contract for a disposable peripheral connection. Start begins it, IsConnected and the Connected
 * and Disconnected events report its state, IndicationReceived carries peripheral indications, and
 * SendReceiveAsync exchanges peripheral telegrams. Components behind the peripheral are reached
 * through OpenComponentConnectionAsync, which returns a separate component handler.
 */
using GalleTec.Utility.Core;
using GalleTec.Protocols.InterCom.Net.DataLink;
using GalleTec.Protocols.InterCom.Service;
using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Indications;
using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands;
using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses;
using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Commands;
using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Responses;
using GalleTec.Protocols.SepProtocol.Peripheral.Master;

namespace GalleTec.Peripheries.Connector.Abstractions;

public interface IPeripheralConnectionHandler : IDisposable
{
    event EventHandler Connected;
    event EventHandler Disconnected;

    event EventHandler<DataEventArgs<PeripheralIndicationBase>> IndicationReceived;

    bool IsConnected { get; }
    bool IsAutoReconnect { get; set; }
    IDataLinkLayerStatistics Statistics { get; }

    void Start();

    Task<TResponse> SendReceiveAsync<TResponse>(PeripheralCommandBase command
    ) where TResponse : PeripheralResponseBase, new();

    /// <summary>
    /// TManager is a component connection manager for TSettings, and its response and command types
    /// must match the handler it returns. The intercom service is optional and defaults to null.
    /// </summary>
    Task<IComponentConnectionHandler<TDeviceResponse, TDeviceCommand>> OpenComponentConnectionAsync
        <TManager, TSettings, TDeviceResponse, TDeviceCommand>
    (
        TSettings settings,
        IInterComService intercom = null
    )
        where TManager : IComponentConnectionManager<TDeviceResponse, TDeviceCommand, TSettings>
        where TSettings : ComponentConnectionSettings
        where TDeviceResponse : DeviceResponseBase
        where TDeviceCommand : DeviceCommandBase;
}
