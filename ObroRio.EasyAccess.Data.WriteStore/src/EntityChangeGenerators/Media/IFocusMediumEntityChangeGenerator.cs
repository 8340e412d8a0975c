namespace ObroRio.EasyAccess.Data.WriteStore.EntityChangeGenerators.Media
{
    /// <summary>
    /// The medium change generator of the Focus philosophy, registered under its own interface.
    /// </summary>
    public interface IFocusMediumEntityChangeGenerator : IMediumEntityChangeGenerator
    {
    }
}
