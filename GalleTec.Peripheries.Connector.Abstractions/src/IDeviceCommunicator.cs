/*
 * Exposes two SendReceiveAsync overloads, one for peripheral telegrams and one for device
 * telegrams, picked by the command's static type.
 */
using GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Commands;
using GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Responses;
using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands;
using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses;

namespace GalleTec.Peripheries.Connector.Abstractions;

public interface IDeviceCommunicator
{
    Task<TResponse> SendReceiveAsync<TResponse>(PeripheralCommandBase command) 
        where TResponse : PeripheralResponseBase, new();

    /// <summary>
    /// The constraint ties the device command overload to a DeviceResponse type with a
    /// parameterless constructor.
    /// </summary>
    Task<TResponse> SendReceiveAsync<TResponse>(DeviceCommand command)
        where TResponse : DeviceResponse, new();
}
