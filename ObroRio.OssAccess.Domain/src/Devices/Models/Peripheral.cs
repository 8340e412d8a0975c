/*
 * Reader details reported as an IResponse: identity, versions, OS product id and launch data.
 * Neither Add overload is supported, and HasSucceeded stays false until OnSuccess runs.
 */
using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Data;
using GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Responses;
using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses;

namespace ObroRio.OssAccess.Domain.Devices.Models;

public record Peripheral(
    string SerialNumber,
    string FirmwareVersion,
    string LegicVersion,
    LegicOSType LegicOsProductId,
    LegicLaunchData[] LegicLaunchData) : IResponse
{
    public string SerialNumber { get; init; } = SerialNumber;

    public string FirmwareVersion { get; init; } = FirmwareVersion;

    public string LegicVersion { get; init; } = LegicVersion;

    public LegicOSType LegicOsProductId { get; init; } = LegicOsProductId;

    public LegicLaunchData[] LegicLaunchData { get; init; } = LegicLaunchData;

    /// <summary>
    /// Constant 16, independent of the actual length of the LegicLaunchData array.
    /// </summary>
    public static int NumberOfLegicLaunchData => 16;

    private bool result = false;

    public void Add(DeviceResponse response)
    {
        throw new NotSupportedException();
    }

    public void Add(PeripheralResponseBase response)
    {
        throw new NotSupportedException();
    }

    public bool HasSucceeded() => result;

    /// <summary>
    /// Requires both the serial number and the launch data array to be non-null; an empty array
    /// still succeeds.
    /// </summary>
    public void OnSuccess()
    {
        result = SerialNumber != null && LegicLaunchData != null;
    }
}
