/*
 * Shared base record holding a medium's UID and optional launch info, which defaults to null.
 */
using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Data;

namespace ObroRio.OssAccess.Domain.Devices.Models;

public record MediumBase(string Uid, LegicLaunchInfo LegicLaunchInfo = null)
{
    public string Uid { get; init; } = Uid;
    public LegicLaunchInfo LegicLaunchInfo { get; init; } = LegicLaunchInfo;
};
