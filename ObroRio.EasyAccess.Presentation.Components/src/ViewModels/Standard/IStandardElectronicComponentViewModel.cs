namespace ObroRio.EasyAccess.Presentation.Components.ViewModels.Standard
{
    /// <summary>
    /// Electronic component of a Standard plan.
    /// </summary>
    public interface IStandardElectronicComponentViewModel : IFocusAndStandardElectronicComponentViewModel
    {
    }
}
