namespace ObroRio.EasyAccess.Presentation.Components.Validators.Standard
{
    /// <summary>
    /// Mass-edit validator of the Standard plans; the Standard view models take it by this type.
    /// </summary>
    public interface IStandardElectronicComponentsMassEditValidator : IElectronicComponentsMassEditValidator
    {
    }
}
