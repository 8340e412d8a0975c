/*
 * Immutable message carrying an ELM id and whether that ELM is currently synchronizing.
 */
namespace ObroRio.EasyAccess.Communication.ProgrammingDevice.Elm
{
    public class ElmSynchronizingMessage
    {
        public ElmSynchronizingMessage(int elmId, bool isSynchronizing)
        {
            this.ElmId = elmId;
            this.IsSynchronizing = isSynchronizing;
        }

        public int ElmId { get; }
        public bool IsSynchronizing { get; }
    }

}
