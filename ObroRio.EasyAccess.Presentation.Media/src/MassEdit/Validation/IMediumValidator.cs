/*
 * Declares a generic validator that checks one electronic medium and returns a ValidationResult.
 * Three interfaces fix the medium type to the Standard, Focus and FocusPro mass-edit read models,
 * so a caller can depend on the validator for a single card type.
 */
namespace ObroRio.EasyAccess.Presentation.Media.MassEdit.Validation
{
    using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
    using ObroRio.EasyAccess.Data.ReadStore.Media.MassEdit;
    using ObroRio.EasyAccess.Data.ReadStore.Media.MassEdit.Focus;
    using ObroRio.EasyAccess.Data.ReadStore.Media.MassEdit.FocusPro;
    using ObroRio.EasyAccess.Data.ReadStore.Media.MassEdit.Standard;

    /// <summary>
    /// The in modifier makes TMedium contravariant, so a validator of ElectronicMedium can be used
    /// where a validator of a derived medium type is expected.
    /// </summary>
    public interface IMediumValidator<in TMedium>
        where TMedium : ElectronicMedium
    {
        #region Methods

        ValidationResult Validate(TMedium entity);

        #endregion Methods
    }

    /// <summary>The mass-edit validator of Standard cards (StandardMediumValidator).</summary>
    public interface IStandardMediumValidator : IMediumValidator<StandardMedium>
    {
    }

    /// <summary>The mass-edit validator of Focus cards (FocusMediumValidator).</summary>
    public interface IFocusMediumValidator : IMediumValidator<FocusMedium>
    {
    }

    /// <summary>The mass-edit validator of FocusPro cards (FocusProMediumValidator).</summary>
    public interface IFocusProMediumValidator : IMediumValidator<FocusProMedium>
    {
    }
}
