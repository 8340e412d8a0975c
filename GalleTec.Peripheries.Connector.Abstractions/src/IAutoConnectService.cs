/*
 * Contract for a service that connects automatically and can suspend and resume its connection.
 */
namespace GalleTec.Peripheries.Connector.Abstractions;

public interface IAutoConnectService
{
    /// <summary>
    /// The secret callback is optional and defaults to null.
    /// </summary>
    void Start(Func<string, Task> onSecretReceived = null);
    void SuspendConnection();
    void ResumeConnection();
}
