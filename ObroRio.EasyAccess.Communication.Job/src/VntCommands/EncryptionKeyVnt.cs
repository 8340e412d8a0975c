using ObroRio.EasyAccess.Communication.Job.Encryption;

namespace ObroRio.EasyAccess.Communication.Job.VntCommands
{
    /// <summary>
    /// Answers the unit's request for the key the lock interface data is encrypted with.
    /// </summary>
    public class EncryptionKeyVnt : VntCommand
    {
        public EncryptionKeyVnt() : base("ENK", (int)SeaNetEncryption.UiuStaticEncryptionKey)
        {
        }
    }
}
