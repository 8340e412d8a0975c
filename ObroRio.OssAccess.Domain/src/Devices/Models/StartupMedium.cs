using System.Linq;
using GalleTec.Peripheries.Connector.Abstractions;

namespace ObroRio.OssAccess.Domain.Devices.Models;

/// <summary>
/// IsNeutral also holds when Identity is null, since the null-conditional result matches the null
/// pattern, or when it is empty. "0000" is neutral; "0A00" is not.
/// </summary>
public record StartupMedium(Identifier Identifier, string? Uid, LegicLaunchInfo? LegicLaunchInfo = null)
    : MediumBase(Uid, LegicLaunchInfo), IStartupMedium
{
    /// <summary>
    /// Gets a value indicating whether this <see cref="StartupMedium" /> is neutral.
    /// Identifies a replication master, if the identity is all zeros. See SC 053 - I010 REPLICATION_IDENTITY_GROUPS for more information.
    /// </summary>
    /// <value>
    ///   <c>true</c> if neutral; otherwise, <c>false</c>.
    /// </value>
    public bool IsNeutral =>
        this.Identifier.Identity?.All(a => a == '0') is true or null
        || this.Identifier.Identity == string.Empty;

    /// <summary>
    /// The stamp the medium carries: its identity.
    /// </summary>
    public string Stamp => this.Identifier.Identity;
}
