namespace ObroRio.EasyAccess.Presentation.Components.Validators.Focus
{
    /// <summary>
    /// Mass-edit validator of the Focus plans; the Focus view models take it by this type.
    /// </summary>
    public interface IFocusElectronicComponentsMassEditValidator : IElectronicComponentsMassEditValidator
    {
    }
}
