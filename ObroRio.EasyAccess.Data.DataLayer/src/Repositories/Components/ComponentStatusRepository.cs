/*
 * Keeps ComponentStatus entities from being changed or deleted when they carry an ImportKey, and
 * keeps status names unique regardless of case. InsertOrUpdate and Delete throw
 * InvalidOperationException when a rule is broken. CanDelete, Validate and ValidateProperty add
 * messages to a ValidationResult instead of throwing. Name uniqueness is checked against entities
 * already loaded in the context during InsertOrUpdate and ValidateProperty, but against the
 * database during Validate.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model.Components;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Components
{
    using Utility.Logging;

    /// <summary>
    /// Repository class for the <see cref="ComponentStatus"/> entity.
    /// </summary>
    public class ComponentStatusRepository :
        Repository<ComponentStatus, int>, IComponentStatusRepository
    {
        #region Fields

        /// <summary>
        /// Resolved once in the constructor, so ValidateProperty can match a descriptor against the
        /// Name property and property errors are keyed to that name.
        /// </summary>
        private readonly string namePropertyName;

        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="ComponentStatusRepository"/> class.
        /// </summary>
        /// <param name="unitOfWork">The <see cref="IUnitOfWork"/> needed for accessing a <see cref="DbContext"/> instance.</param>
        /// <param name="logger">The logger.</param>
        public ComponentStatusRepository(IUnitOfWork unitOfWork, ILogger logger)
            : base(unitOfWork, logger)
        {
            this.namePropertyName = this.GetPropertyName<string>(p => p.Name);
        }
        #endregion

        #region Members of IRepository

        /// <inheritdoc/>
        public override ValidationResult<ComponentStatus> CanDelete(ComponentStatus entity)
        {
            // Make sure that the entity has no deletion issues with its base validation routine.
            var retval = base.CanDelete(entity);

            // Statuses with an import key are read-only; the message is appended to the base
            // result rather than thrown, so a caller sees every reason at once.
            if (entity.ImportKey.HasValue)
            {
                retval.EntityValidationErrors.Add(string.Format("{0} status cannot be modified.", entity.Name));
            }

            // A status that components still reference cannot be deleted; Delete reports the same
            // message.
            if (All.Any(c => c.ComponentsWithStatus.Any() && c.Id == entity.Id))
            {
                retval.EntityValidationErrors.Add(ErrorMessages.ComponentHasAssignedStatus);
            }

            return retval;
        }

        /// <inheritdoc/>
        public override void Delete(int id)
        {
            // Check status for beeing modified
            if (All.Any(c => c.Id == id && c.ImportKey.HasValue))
            {
                // Both checks run before base.Delete, so a refused delete throws and nothing is
                // removed from the set.
                throw new InvalidOperationException(
                            string.Format("Status id: {0} cannot be modified.", id));
            }

            // Check for unsupported deleting entitys within a graph relation
            if (All.Where(c => c.Id == id).Any(c => c.ComponentsWithStatus.Any()))
            {
                throw new InvalidOperationException(ErrorMessages.ComponentHasAssignedStatus);
            }

            // An id that matches no row passes both checks above and is handed to the base
            // implementation unchanged.
            base.Delete(id);
        }
        #endregion

        #region Members of IComponentStatusRepository

        /// <summary>
        /// Inserts or Updates the given <see cref="ComponentStatus"/> entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        public override void InsertOrUpdate(ComponentStatus entity)
        {
            // Checked first because the import key and the name are read right after.
            if (entity == null)
            {
                throw new ArgumentNullException("entity");
            }

            if (entity.ImportKey.HasValue)
            {
                throw new InvalidOperationException(
                            string.Format("{0} status cannot be modified.", entity.Name));
            }

            // Only the local cache is searched here, so a clashing name that exists only in the
            // database is not caught at this point.
            if (IsNameDuplicate(entity))
            {
                throw new InvalidOperationException(
                            string.Format(CultureInfo.CurrentUICulture, ErrorMessages.DuplicateComponentStatusName, entity.Name));
            }

            base.InsertOrUpdate(entity);
        }

        private bool IsNameDuplicate(ComponentStatus entity, bool alwaysFresh = false)
        {
            // With alwaysFresh the database is queried and the entity's own stored row is skipped
            // by Id; both sides are lowered so the comparison ignores case.
            if (alwaysFresh)
            {
                var loweredName = entity.Name == null ? null : entity.Name.ToLower();
                return GetDataSet().Any(p => p.Id != entity.Id && p.Name.ToLower() == loweredName);
            }
            else
            {
                // Without alwaysFresh, only entities already loaded into the context are compared,
                // and the entity itself is skipped by reference. For example, loaded statuses
                // "Open" and "OPEN" count as duplicates.
                return GetDataSet().Local.Any(p => p != entity && string.Equals(p.Name, entity.Name, StringComparison.OrdinalIgnoreCase));
            }
        }

        /// <inheritdoc/>
        public override ValidationResult<ComponentStatus> ValidateProperty(ComponentStatus entity, Expression<Func<ComponentStatus, object>> propertyDescriptor)
        {
            var retval = base.ValidateProperty(entity, propertyDescriptor);

            // Check for matches for relevant / dependent properties in this class
            if (this.GetPropertyName<object>(propertyDescriptor) == this.namePropertyName)
            {
                CheckConstantStateModification(entity, retval);
                ValidateNameUniqueness(entity, retval);
            }

            return retval;
        }

        private void CheckConstantStateModification(ComponentStatus entity, ValidationResult<ComponentStatus> returnValue)
        {
            if (entity.ImportKey.HasValue)
            {
                var message = string.Format("{0} status cannot be modified.", entity.Name);

                // Keyed to the Name property, so the message attaches to the name field even
                // though the cause is the import key.
                returnValue.PropertyValidationErrors.Add(new PropertyValidationError(namePropertyName, message));
            }
        }

        private void ValidateNameUniqueness(ComponentStatus entity, ValidationResult<ComponentStatus> returnValue, bool alwaysFresh = false)
        {
            if (IsNameDuplicate(entity, alwaysFresh))
            {
                var message =
                    string.Format(
                        CultureInfo.CurrentUICulture,
                        ErrorMessages.DuplicateComponentStatusName,
                        entity.Name);

                returnValue.PropertyValidationErrors.Add(new PropertyValidationError(
                                                             namePropertyName,
                                                             message));
            }
        }

        /// <inheritdoc/>
        public override ValidationResult<ComponentStatus> Validate(ComponentStatus entity)
        {
            var retval = base.Validate(entity);
            CheckConstantStateModification(entity, retval);
            // Full validation forces the database query, so a name stored but not yet loaded is
            // still found.
            ValidateNameUniqueness(entity, retval, alwaysFresh: true);
            return retval;
        }


        /// <inheritdoc/>
        public override void InsertGraph(ComponentStatus entity)
        {
            // A status cannot be inserted as the root of an object graph; statuses are saved
            // through InsertOrUpdate instead.
            throw new NotSupportedException(ErrorMessages.ComponentStatusNotSupportedGraphRoot);
        }

        /// <summary>
        /// Gets a dictionary of Ids and names of <see cref="ComponentStatus"/> entities in the repository.
        /// </summary>
        public IDictionary<int, string> GetIdsAndNamesDictionary()
        {
            // AsNoTracking keeps this read from attaching the loaded statuses to the context, so
            // they are not later seen by the local-cache name check.
            return this.GetDataSet().AsNoTracking().ToDictionary(pg => pg.Id, pg => pg.Name);
        }

        #endregion
    }
}
