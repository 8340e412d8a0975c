namespace ObroRio.EasyAccess.Data.WriteStore.Modifications.Media
{
    /// <summary>
    /// A medium edit: the value pair and the kind of medium change it stands for.
    /// </summary>
    public interface IMediumModification : ITypedEntityModification<MediumModificationType>
    {
    }
}
