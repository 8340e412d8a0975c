using System;
using System.Linq.Expressions;
using ObroRio.EasyAccess.Data.DataLayer.Facades;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model.Visualization;

namespace ObroRio.EasyAccess.Common.Services.Manipulators
{
    /// <summary>
    /// Encapsulates the creation and manipulation of <see cref="EntryPointMapPosition"/> entities.
    /// </summary>
    public class EntryPointMapPositionManipulator : IEntityManipulator<EntryPointMapPosition, int>, IEntityValidator<EntryPointMapPosition, int>
    {
        private readonly IEntryPointMapPositionManager manager;

        /// <summary>
        /// Initializes a new instance of the <see cref="EntryPointMapPositionManipulator"/> class.
        /// </summary>
        /// <param name="manager">The manager to use for manipulating the <see cref="EntryPointMapPosition"/>.</param>
        public EntryPointMapPositionManipulator(IEntryPointMapPositionManager manager)
        {
            // The manager is stored without a null check. A null argument goes unnoticed here and
            // only fails when one of the methods below is first called.
            this.manager = manager;
        }

        /// <summary>
        /// Creates a new <see cref="EntryPointMapPosition"/> entity.
        /// </summary>
        /// <returns>The newly created entity.</returns>
        public EntryPointMapPosition CreateNew()
        {
            // A new position comes from the manager, so any initial values or context registration
            // are applied there.
            return this.manager.CreateNew();
        }

        /// <summary>
        /// Inserts or updates an entity.
        /// </summary>
        /// <param name="entity">The <see cref="EntryPointMapPosition"/> entity to insert or update.</param>
        public void InsertOrUpdate(EntryPointMapPosition entity)
        {
            // Insert and update share one entry point. The manager tells a new position from an
            // existing one.
            this.manager.InsertOrUpdate(entity);
        }

        /// <summary>
        /// Validates the property of the given <see cref="EntryPointMapPosition"/>.
        /// </summary>
        /// <param name="entity">The <see cref="EntryPointMapPosition"/> entity to validate.</param>
        /// <param name="propertyDescriptor">References the property to validate.</param>
        /// <returns>The <see cref="ValidationResult"/> for the validation.</returns>
        public ValidationResult<EntryPointMapPosition> ValidateProperty(EntryPointMapPosition entity, Expression<Func<EntryPointMapPosition, object>> propertyDescriptor)
        {
            // The property expression goes to the manager unchanged, and the manager decides how
            // the named property is checked.
            return this.manager.ValidateProperty(entity, propertyDescriptor);
        }

        /// <summary>
        /// Validates the given entity.
        /// </summary>
        /// <param name="entity">The <see cref="EntryPointMapPosition"/> entity to validate.</param>
        public ValidationResult<EntryPointMapPosition> Validate(EntryPointMapPosition entity)
        {
            // The validation result is returned as produced. Acting on failures is up to the
            // caller.
            return this.manager.Validate(entity);
        }

        /// <summary>
        /// Resets all changes for the given entity.
        /// </summary>
        /// <remarks>Use this only for existing entities.</remarks>
        /// <param name="untypedEntity">The entity to reset.</param>
        public void RevertChanges(object untypedEntity)
        {
            // The cast happens before the manager is called. A non-null object of another type
            // throws InvalidCastException here, while null passes the cast and reaches the manager
            // as a null position.
            this.manager.RevertChanges((EntryPointMapPosition)untypedEntity);
        }
    }
}
