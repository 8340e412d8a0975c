using System.Threading.Tasks;

namespace ObroRio.OssAccess.ApplicationUpdate;

/// <summary>
/// Abstraction for update checks and installs. Results are plain booleans, so callers can't tell a
/// failed check from "no update".
/// </summary>
public interface IApplicationUpdateManager
{
    /// <summary>
    /// Gets the currently installed version of the application.
    /// </summary>
    ApplicationVersion CurrentVersion { get; }

    /// <summary>
    /// Checks whether a new application version is offered.
    /// </summary>
    /// <returns>True if an update is offered, otherwise false.</returns>
    Task<bool> HasUpdate();

    /// <summary>
    /// Checks whether a mandatory update is offered.
    /// </summary>
    /// <returns>True if a mandatory update is offered, otherwise false.</returns>
    Task<bool> HasMandatoryUpdate();

    /// <summary>
    /// Updates the application and installs offered updates.
    /// </summary>
    Task Update();
}
