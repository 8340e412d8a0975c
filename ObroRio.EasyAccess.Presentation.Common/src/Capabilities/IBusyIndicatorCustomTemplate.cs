namespace ObroRio.EasyAccess.Presentation.Common.Capabilities
{
    /// <summary>
    /// Marks a view that shows its own busy indicator.
    /// </summary>
    public interface IBusyIndicatorCustomTemplate
    {
    }
}
