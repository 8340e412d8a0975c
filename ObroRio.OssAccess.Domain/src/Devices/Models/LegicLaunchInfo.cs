/*
 * Immutable record pairing a LEGIC launch completion with its list of stamps; init setters
 * re-expose both constructor parameters.
 */
using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Data;

namespace ObroRio.OssAccess.Domain.Devices.Models;

public record LegicLaunchInfo(LegicLaunchCompletion LegicLaunchCompletion, List<LegicLaunchData> Stamps)
{
    public LegicLaunchCompletion LegicLaunchCompletion { get; init; } = LegicLaunchCompletion;

    public List<LegicLaunchData> Stamps { get; init; } = Stamps;
}
