/*
 * Adds peripheral indications and component connect/disconnect to the device communicator.
 */
using GalleTec.Utility.Core;
using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Indications;
using GalleTec.Protocols.SepProtocol.Peripheral.Master;

namespace GalleTec.Peripheries.Connector.Abstractions;


public interface IDeviceCommunicationHandler : IDeviceCommunicator
{
    event EventHandler<DataEventArgs<PeripheralIndicationBase>> IndicationReceived;

    Task DisconnectComponentAsync();
    Task<bool> ConnectComponentAsync(ComponentConnectionSettings settings);
    /// <summary>
    /// This overload takes a factory that builds the settings from an IStartupMedium instead of
    /// ready-made settings.
    /// </summary>
    Task<bool> ConnectComponentAsync(Func<IStartupMedium, ComponentConnectionSettings> settings);
}
