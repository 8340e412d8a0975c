namespace ObroRio.EasyAccess.Common.Services.Manipulators
{
    using System;
    using System.Linq.Expressions;

    using ObroRio.EasyAccess.Common.Core.Philosophy;
    using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
    using ObroRio.EasyAccess.Data.Model.Media;

    /// <summary>
    /// Represents foreign media manipulator.
    /// </summary>
    [PhilosophySpecific(Philosophy.Foreign)]
    public class ForeignMediaManipulator : MediaManipulator
    {
        /// <summary>
        /// Instance of foreign media manager.
        /// </summary>
        private readonly IForeignMediaManager foreignMediaManager;

        /// <summary>
        /// Constructor.
        /// </summary>
        public ForeignMediaManipulator(IForeignMediaManager foreignMediaManager) : base(foreignMediaManager)
        {
            // The same instance is also handed to the base class, so this field and the base use
            // one manager.
            this.foreignMediaManager = foreignMediaManager;
        }

        /// <summary>
        /// This methods create new instance of foreign medium.
        /// </summary>
        /// <returns>Returns an instance of foreign medium.</returns>
        public override Medium CreateNew()
        {
            // Returns the manager's foreign medium typed as Medium, so callers of the base
            // contract receive a ForeignMedium.
            return this.foreignMediaManager.CreateNewForeignMedium();
        }

        /// <inheritdoc/>
        public ValidationResult<ForeignMedium> ValidateProperty(ForeignMedium entity, Expression<Func<ForeignMedium, object>> propertyDescriptor)
        {
            // This overload takes ForeignMedium, so it applies only when the static type is
            // ForeignMedium.
            return this.foreignMediaManager.ValidateMediaProperty(entity, propertyDescriptor);
        }

        /// <inheritdoc/>
        public ValidationResult<ForeignMedium> Validate(ForeignMedium entity)
        {
            return this.foreignMediaManager.ValidateMedium(entity);
        }

        /// <summary>
        /// This method inserts or updates given foreign medium.
        /// </summary>
        /// <param name="entity"> Given foreign medium. </param>
        public override void InsertOrUpdate(Medium entity)
        {
            // Routes every medium through the foreign-medium save path, whatever its runtime type.
            this.foreignMediaManager.InsertOrUpdateForeignMedium(entity);
        }

        /// <summary>
        /// This method reverts changes on the given entity.
        /// </summary>
        /// <param name="untypedEntity"> Given entity. </param>
        public override void RevertChanges(object untypedEntity)
        {
            ((IMediaManager)this.foreignMediaManager).RevertChanges(untypedEntity);
        }
    }
}
