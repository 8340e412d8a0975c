/*
 * Contract that validates a single electronic component for mass edit and returns a data-layer
 * ValidationResult.
 */
namespace ObroRio.EasyAccess.Presentation.Components.Validators
{
    using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
    using ObroRio.EasyAccess.Data.Model.Components;

    public interface IElectronicComponentsMassEditValidator
    {
        ValidationResult Validate(ElectronicComponent entity);
    }
}
