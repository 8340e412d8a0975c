namespace ObroRio.EasyAccess.Presentation.Components.ViewModels.FocusPro
{
    /// <summary>
    /// Electronic component of a FocusPro plan.
    /// </summary>
    public interface IFocusProElectronicComponentViewModel : IElectronicComponentViewModel
    {
    }
}
