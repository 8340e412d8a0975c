/*
 * Adds an event for peripheral indications and a way to disconnect the component to
 * IDeviceCommunicator.
 */
using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Indications;
using GalleTec.Utility.Core;

namespace ObroRio.OssAccess.Domain.Devices;

public interface IDeviceCommunicationHandler : IDeviceCommunicator
{
    event EventHandler<DataEventArgs<PeripheralIndicationBase>> IndicationReceived;
    Task DisconnectComponentAsync();
}
