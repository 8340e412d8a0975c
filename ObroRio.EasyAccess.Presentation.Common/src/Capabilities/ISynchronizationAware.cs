namespace ObroRio.EasyAccess.Presentation.Common.Capabilities
{
    /// <summary>
    /// Marks a main view that the shell leaves alone while a device synchronization runs.
    /// </summary>
    public interface ISynchronizationAware
    {
    }
}
