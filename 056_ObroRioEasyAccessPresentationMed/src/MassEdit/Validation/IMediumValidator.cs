namespace ObroRio.EasyAccess.Presentation.Media.MassEdit.Validation
{
    using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
    using ObroRio.EasyAccess.Data.ReadStore.Media.MassEdit;

    /// <summary>
    /// Contravariant, so a validator for the base medium type can be used for any derived type.
    /// </summary>
    public interface IMediumValidator<in TMedium>
        where TMedium : ElectronicMedium
    {
        #region Methods

        /// <summary>
        /// Returns the result of checking one medium.
        /// </summary>
        ValidationResult Validate(TMedium entity);

        #endregion Methods
    }
}
