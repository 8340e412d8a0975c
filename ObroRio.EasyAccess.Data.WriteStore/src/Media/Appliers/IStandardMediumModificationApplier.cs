namespace ObroRio.EasyAccess.Data.WriteStore.Media.Appliers
{
    /// <summary>
    /// The per-medium applier that writes a mapped property of the medium itself.
    /// </summary>
    public interface IStandardMediumModificationApplier : IMediumModificationApplier
    {
    }
}
