/*
 * Session at the presentation level, adding the encryption settings it uses.
 */
namespace GalleTec.Protocols.InterCom.Net.Presentation
{
    public interface IPresentationLayerSession : ISession
    {
        EncryptionSettings EncryptionSettings { get; }
    }
}
