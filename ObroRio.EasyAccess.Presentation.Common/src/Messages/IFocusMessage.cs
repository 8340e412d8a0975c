namespace ObroRio.EasyAccess.Presentation.Common.Messages
{
    /// <summary>Indicates that the receiver should focus a GridControl section with the specified <c>FocusKey</c>.</summary>
    public interface IFocusMessage
    {
        /// <summary>Title of the GridControl section to be focused.</summary>
        string FocusKey { get; }
    }
}
