namespace ObroRio.EasyAccess.Data.ReadStore.Components.FocusPro
{
    /// <summary>
    /// The electronic-component grid query of FocusPro locking plans.
    /// </summary>
    public interface IElectronicComponentsGridQueryFocusPro : IElectronicComponentsGridQuery
    {
    }
}
