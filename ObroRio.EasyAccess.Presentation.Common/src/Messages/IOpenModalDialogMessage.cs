namespace ObroRio.EasyAccess.Presentation.Common.Messages
{
    /// <summary>Messaging message. Indicates that the receiver should display a modal dialog.</summary>
    /// <typeparam name="T">Type of <c>Parameter</c> property.</typeparam>
    public interface IOpenModalDialogMessage<out T>
    {
        /// <summary>Information about the requested Dialog</summary>
        /// <value>Unique dialog name.</value>
        string DialogName { get; }

        /// <summary>Information about the requested Dialog.</summary>
        /// <value>Parameter passed to created Dialog.</value>
        T Parameters { get; }

        /// <summary>Id of (existing) entity for the modification of the Dialog</summary>
        /// <value>For <c>new</c> entities always leave on <c>int.MinValue</c>!</value>
        int EntityId { get; }
    }
}
