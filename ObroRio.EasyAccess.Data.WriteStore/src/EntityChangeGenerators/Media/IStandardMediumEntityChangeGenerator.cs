namespace ObroRio.EasyAccess.Data.WriteStore.EntityChangeGenerators.Media
{
    /// <summary>
    /// The medium change generator of the Standard philosophy, registered under its own interface.
    /// </summary>
    public interface IStandardMediumEntityChangeGenerator : IMediumEntityChangeGenerator
    {
    }
}
