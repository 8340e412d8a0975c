/*
 * Looks up ISeaNetDeviceManager instances by integer id, lists their ids, and has an Initialize
 * step.
 */
namespace ObroRio.EasyAccess.Communication.ProgrammingDevice.SeaNet.Pooling
{
    public interface ISeaNetDeviceManagerPool
    {
        ISeaNetDeviceManager GetDeviceManager(int id);
        int[] GetDeviceManagerIds();

        void Initialize();
    }
}
