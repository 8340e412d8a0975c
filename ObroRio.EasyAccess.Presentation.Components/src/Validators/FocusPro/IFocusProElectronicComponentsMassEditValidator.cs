namespace ObroRio.EasyAccess.Presentation.Components.Validators.FocusPro
{
    /// <summary>
    /// Mass-edit validator of the FocusPro plans; the FocusPro view models take it by this type.
    /// </summary>
    public interface IFocusProElectronicComponentsMassEditValidator : IElectronicComponentsMassEditValidator
    {
    }
}
