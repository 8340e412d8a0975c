/*
 * Pairs a software file with an optional async step; if that step returns false, the update run
 * stops.
 */
using ObroRio.OssAccess.Domain.Devices.Entities.Update;

namespace ObroRio.OssAccess.Infrastructure.Update;

public record UpdateItem(SoftwareFile File, Func<Task<bool>>? ContinueWith = null)
{
}
