namespace ObroRio.EasyAccess.Presentation.Components.Messages
{
    /// <summary>
    /// Message object for open MassDuplicationView
    /// </summary>
    public class ComponentDuplicationMessage
    {
    }
}
