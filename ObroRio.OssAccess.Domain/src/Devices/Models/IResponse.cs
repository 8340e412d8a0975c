/*
 * Declares a response object that collects device and peripheral telegram responses, runs a
 * success callback, and reports success.
 */
using GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Responses;
using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses;

namespace ObroRio.OssAccess.Domain.Devices.Models;

public interface IResponse
{
    public void Add(DeviceResponse response);
    public void Add(PeripheralResponseBase response);

    void OnSuccess();

    bool HasSucceeded();
}
