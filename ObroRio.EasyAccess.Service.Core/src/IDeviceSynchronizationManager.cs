/*
 * Start/stop contract for device synchronization, called from EasyAccessRunner's own Start and
 * Stop.
 */
namespace ObroRio.EasyAccess.Service.Core
{
    public interface IDeviceSynchronizationManager
    {
        void Start();
        void Stop();
    }
}
