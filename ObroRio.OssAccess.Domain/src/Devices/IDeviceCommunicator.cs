/*
 * Declares two SendReceiveAsync overloads chosen by command type. Peripheral commands return a
 * PeripheralResponseBase subtype, and device commands return a DeviceResponse subtype. The caller
 * names the response type, which needs a parameterless constructor.
 */
using GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Commands;
using GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Responses;
using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands;
using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses;

namespace ObroRio.OssAccess.Domain.Devices;

public interface IDeviceCommunicator
{
    Task<TResponse> SendReceiveAsync<TResponse>(PeripheralCommandBase command)
        where TResponse : PeripheralResponseBase, new();
    Task<TResponse> SendReceiveAsync<TResponse>(DeviceCommand command)
        where TResponse : DeviceResponse, new();
}
