/*
 * Medium record adding identifiers to the UID and launch info held by MediumBase, exposed as an
 * IResponse whose success is set only by OnSuccess, as neither Add overload is supported.
 */
using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Data;
using GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Responses;
using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses;

namespace ObroRio.OssAccess.Domain.Devices.Models;

public record Medium(IReadOnlyList<Identifier> Identifiers, string Uid, LegicLaunchInfo LegicLaunchInfo = null) : MediumBase(Uid, LegicLaunchInfo), IResponse
{
    public IReadOnlyList<Identifier> Identifiers { get; init; } = Identifiers;

    public bool IsLaunchMedium => LegicLaunchInfo != null;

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
    /// Resets first, then succeeds when either a UID or launch info is present, so a launch medium
    /// with a null Uid still succeeds.
    /// </summary>
    public void OnSuccess()
    {
        result = false;
        
        if (Uid != null || LegicLaunchInfo != null)
        {
            result = true;
        }
    }
}
