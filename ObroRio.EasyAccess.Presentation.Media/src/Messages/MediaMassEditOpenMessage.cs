namespace ObroRio.EasyAccess.Presentation.Media.Messages
{
    /// <summary>
    /// Message for opening media mass edit screens.
    /// </summary>
    public class MediaMassEditOpenMessage
    {
    }
}
