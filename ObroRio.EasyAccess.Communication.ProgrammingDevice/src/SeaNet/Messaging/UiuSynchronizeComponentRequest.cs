/*
 * Request naming a Uiu id and an electronic component id to synchronize; both are set by the
 * constructor and stay publicly settable.
 */
namespace ObroRio.EasyAccess.Communication.ProgrammingDevice.SeaNet.Messaging
{
    public class UiuSynchronizeComponentRequest
    {
        public int UiuId { get; set; }

        public int ElectronicComponentId { get; set; }

        public UiuSynchronizeComponentRequest(int uiuId, int electronicComponentId)
        {
            this.UiuId = uiuId;
            this.ElectronicComponentId = electronicComponentId;
        }
    }
}
