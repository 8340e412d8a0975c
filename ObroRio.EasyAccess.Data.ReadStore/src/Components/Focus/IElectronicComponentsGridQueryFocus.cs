namespace ObroRio.EasyAccess.Data.ReadStore.Components.Focus
{
    /// <summary>
    /// The electronic-component grid query of Focus locking plans.
    /// </summary>
    public interface IElectronicComponentsGridQueryFocus : IElectronicComponentsGridQuery
    {
    }
}
