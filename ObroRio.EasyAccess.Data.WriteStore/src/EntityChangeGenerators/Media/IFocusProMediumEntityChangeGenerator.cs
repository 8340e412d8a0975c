namespace ObroRio.EasyAccess.Data.WriteStore.EntityChangeGenerators.Media
{
    /// <summary>
    /// The medium change generator of the FocusPro philosophy, registered under its own interface.
    /// </summary>
    public interface IFocusProMediumEntityChangeGenerator : IMediumEntityChangeGenerator
    {
    }
}
