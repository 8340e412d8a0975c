/*
 * Adds one read-write flag, AllowEventsCollecting, to the ISeaNetDeviceManager contract.
 */
namespace ObroRio.EasyAccess.Communication.ProgrammingDevice.SeaNet
{
    public interface IVntDeviceManager : ISeaNetDeviceManager
    {
        bool AllowEventsCollecting { get; set; }
    }
}
