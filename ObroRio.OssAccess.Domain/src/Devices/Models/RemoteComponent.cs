/*
 * Holds a complete snapshot of one remote component's reported state as an IResponse: identity,
 * firmware, door and site, battery and setup data, plus optional history lists. Both Add overloads
 * refuse input, HasSucceeded always reports true, and OnSuccess does nothing, so the record is
 * built in one step.
 */
using System;
using System.Collections.Generic;
using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Data;
using GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Data;
using GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Responses;
using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses;
using ObroRio.OssAccess.Domain.Core.Entities.Components;

namespace ObroRio.OssAccess.Domain.Devices.Models;

#pragma warning disable SA1402 // File may only contain a single type
/// <summary>
/// The trailing lists and timestamps default to null, so callers that read only the basic state can
/// omit them.
/// </summary>
public record RemoteComponent(
ComponentType? Type,
string? FirmwareVersion,
string? BootloaderVersion,
string? LegicVersion,
LegicOSType? LegicOsProductId,
string? OssStamp,
byte StampLength,
int DoorId,
int SiteId,
string? DoorName,
SetupState SetupState,
BatteryState? BatteryState,
int ManufacturerID,
string? SerialNumber,
int? UnlockTime,
int? ExtendedTime,
bool? DaylightSavingStatus,
DateTime? DateTime,
IReadOnlyList<int>? DoorGroups,
IReadOnlyList<Transaction>? Transactions = null,
IReadOnlyList<int>? Counters = null,
DateTime? LastInitialized = null,
DateTime? LastCounterReset = null,
IReadOnlyList<BlackListEntry>? BlackListEntries = null)
    : IResponse
{
    /// <summary>
    /// The snapshot is built complete, so it never takes partial responses.
    /// </summary>
    public void Add(DeviceResponse response) => throw new NotSupportedException();

    /// <summary>
    /// Peripheral responses are refused with NotSupportedException too.
    /// </summary>
    public void Add(PeripheralResponseBase response) => throw new NotSupportedException();

    /// <summary>
    /// Installation data the component detail shows; null while the device has not reported it.
    /// </summary>
    public string? Vin { get; init; }

    /// <summary>
    /// Like Vin, these are init-only and stay null unless an initializer sets them.
    /// </summary>
    public int? OpenCurrent { get; init; }

    public int? ShortCurrent { get; init; }

    public bool? IsNtlSetupShunt { get; init; }

    public bool? IsIalawPossible { get; init; }

    public bool? IsDalcPossible { get; init; }

    public bool? IsPyroMismatch { get; init; }

    public bool? IsConnectingShuntInserted { get; init; }

    /// <summary>
    /// Always true, because the snapshot exists only once fully built.
    /// </summary>
    public bool HasSucceeded()
    {
        return true;
    }

    /// <summary>
    /// Nothing follows success, so this is empty.
    /// </summary>
    public void OnSuccess()
    {
    }

}

#pragma warning restore SA1402 // File may only contain a single type
