using ObroRio.EasyAccess.Communication.Job.CommandResponses.Uiu;
using ObroRio.EasyAccess.Data.Model.GarbeRia;
using System.Threading.Tasks;

namespace ObroRio.EasyAccess.Communication.ProgrammingDevice.SeaNet
{
    public interface IUiuDeviceManager : ISeaNetDeviceManager
    {
        string Model { get; }

        /// <summary>
        /// Reads and returns an array of interface statuses
        /// </summary>
        Task<InterfaceStatus[]> ReadInterfaceStatuses();

        /// <summary>
        /// Reads and returns lock interfaces
        /// </summary>
        Task<UiuComponent[]> ReadLockInterfaceConfiguration();
    }
}
