/*
 * Records for device replies and card identities: GenericResponse wraps a value and reports
 * success only after OnSuccess, Identifier sorts an identity by key and length, and
 * LegicLaunchData describes launch data.
 */
namespace ObroRio.OssAccess.Domain.Devices.Models;

using System.Runtime.CompilerServices;

using GalleTec.Protocols.SepProtocol.Core.Common;
using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Data;
using GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Responses;
using GalleTec.Protocols.SepProtocol.Peripheral;
using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses;

public record GenericResponse<T>(T Value) : IResponse
{
    /// <summary>
    /// Starts false and only OnSuccess sets it; neither Add overload changes it.
    /// </summary>
    private bool succeeded;

    public void Add(DeviceResponse response) { }

    public void Add(PeripheralResponseBase response) { }

    public bool HasSucceeded() => succeeded;

    public void OnSuccess() => succeeded = true;
}


public record Identifier(string Identity, string? Key = default)
{
    /// <summary>
    /// Needs both no key and exactly 24 characters, so a 24-character identity with a key is
    /// neither Legic nor Desfire.
    /// </summary>
    public bool IsLegic => Key is null && Identity.Length == 24;
    public bool IsDesfire => Key is not null && Identity.Length == 6;
}


public record LegicLaunchData(LegicLaunchZone Zone, LegicLaunchRecordType RecordType, byte StampLength, string Stamp) : IResponse
{
    /// <summary>
    /// Starts true and OnSuccess leaves it unchanged, so HasSucceeded reports true.
    /// </summary>
    bool result = true;
    
    /// <summary>
    /// Valid only when RecordType is greater than the enum's zero value.
    /// </summary>
    public bool IsValid => RecordType > default(LegicLaunchRecordType);
    

    public void Add(DeviceResponse response) => throw new NotSupportedException();

    public void Add(PeripheralResponseBase response) => throw new NotSupportedException();

    public bool HasSucceeded() => result;


    public void OnSuccess() { }
}
