/*
 * Request carrying the electronic medium id to synchronize; the constructor's mediumId becomes
 * ElectronicMediumId.
 */
namespace ObroRio.EasyAccess.Communication.ProgrammingDevice.SeaNet.Messaging
{
    public class VntSynchronizeMediumRequest
    {
        public int ElectronicMediumId { get; set; }

        public VntSynchronizeMediumRequest(int mediumId)
        {
            this.ElectronicMediumId = mediumId;
        }
    }
}
