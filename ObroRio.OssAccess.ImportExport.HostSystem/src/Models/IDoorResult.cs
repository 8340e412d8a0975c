using System;

namespace ObroRio.OssAccess.ImportExport.HostSystem.Models;

/// <summary>
/// Outcome of transferring one door, with a timestamp and an error when the transfer failed.
/// </summary>
public interface IDoorResult<TDoor> where TDoor : IDoor, new()
{
    DateTime TransferTimestamp { get; set; }

    /// <summary>
    /// The door type needs a parameterless constructor so it can be created while reading results.
    /// </summary>
    TDoor Door { get; set; }

    /// <summary>
    /// Optional error element containing error information.
    /// </summary>
    Error? Error { get; set; }
}
