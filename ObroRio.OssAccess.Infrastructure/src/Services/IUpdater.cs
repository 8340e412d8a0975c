/*
 * Contract for running an update command asynchronously; implementations are disposable.
 */
namespace ObroRio.OssAccess.Infrastructure.Services;

public interface IUpdater : IDisposable
{
    Task<bool> RunUpdateCommandAsync();
}
