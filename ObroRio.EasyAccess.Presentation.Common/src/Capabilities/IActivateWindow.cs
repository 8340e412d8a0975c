namespace ObroRio.EasyAccess.Presentation.Common.Capabilities
{
    /// <summary>
    /// A window the view model can bring to the front.
    /// </summary>
    public interface IActivateWindow
    {
        bool Activate();
    }
}
