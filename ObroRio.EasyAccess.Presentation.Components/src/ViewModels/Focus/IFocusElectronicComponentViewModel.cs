namespace ObroRio.EasyAccess.Presentation.Components.ViewModels.Focus
{
    /// <summary>
    /// Electronic component of a Focus plan.
    /// </summary>
    public interface IFocusElectronicComponentViewModel : IFocusAndStandardElectronicComponentViewModel
    {
    }
}
