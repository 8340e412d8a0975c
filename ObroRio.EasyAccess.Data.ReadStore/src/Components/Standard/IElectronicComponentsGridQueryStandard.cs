namespace ObroRio.EasyAccess.Data.ReadStore.Components.Standard
{
    /// <summary>
    /// The electronic-component grid query of Standard locking plans.
    /// </summary>
    public interface IElectronicComponentsGridQueryStandard : IElectronicComponentsGridQuery
    {
    }
}
