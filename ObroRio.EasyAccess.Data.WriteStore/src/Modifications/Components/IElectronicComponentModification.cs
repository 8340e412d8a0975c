namespace ObroRio.EasyAccess.Data.WriteStore.Modifications.Components
{
    /// <summary>
    /// A component edit: the value pair and the kind of component change it stands for.
    /// </summary>
    public interface IElectronicComponentModification : ITypedEntityModification<ElectronicComponentModificationType>
    {
    }
}
