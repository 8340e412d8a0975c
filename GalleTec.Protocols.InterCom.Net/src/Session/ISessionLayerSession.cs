namespace GalleTec.Protocols.InterCom.Net.Session
{
    /// <summary>
    /// A session as the session layer hands it to the presentation layer.
    /// </summary>
    public interface ISessionLayerSession : ISession
    {
    }
}
