namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.People
{
    using System;
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;


    using Data.Model.People;
    using DataLayer.Repositories.Validation;
    using Utility.Logging;

    /// <summary>
    /// Repository for <see cref="PersonStatus"/> implementing
    /// the specific operations related to person status specifics.
    /// </summary>
    public class PersonStatusRepository : Repository<PersonStatus, int>, IPersonStatusRepository
    {
        /// <summary>
        /// The name of the status name property.
        /// </summary>
        private readonly string namePropertyName;

        /// <summary>
        /// Initializes a new instance of the <see cref="PersonStatusRepository"/> class.
        /// </summary>
        /// <param name="unitOfWork">unitOfWork of the data source which operations are performed on.</param>
        /// <param name="logger">The logger</param>
        public PersonStatusRepository(IUnitOfWork unitOfWork, ILogger logger)
            : base(unitOfWork, logger)
        {
            // Used to recognise which property ValidateProperty was asked for and as the key of
            // name errors.
            this.namePropertyName = this.GetPropertyName<string>(p => p.Name);
        }

        /// <inheritdoc />
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public override ValidationResult<PersonStatus> CanDelete(PersonStatus entity)
        {
            var returnValue = base.CanDelete(entity);

            // Queries the store, so people assigned only in unsaved changes are not counted.
            var result = this.All.Any(ps => ps.PeopleWithStatus.Any() && ps.Id == entity.Id);
            if (result)
            {
                returnValue.EntityValidationErrors.Add(ErrorMessages.StatusHasAssignedPeople);
            }

            return returnValue;
        }

        /// <summary>
        /// Gets a dictionary of person statuses with their identifiers as Key and names as values.
        /// </summary>
        /// <returns>The created dictionary</returns>
        public IDictionary<int, string> GetIdsAndNamesDictionary()
        {
            // AsNoTracking keeps these read-only rows out of the change tracker; a duplicate
            // identifier would make ToDictionary throw.
            return this.GetDataSet().AsNoTracking().ToDictionary(s => s.Id, s => s.Name);
        }

        /// <inheritdoc />
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public override void Delete(int id)
        {
            // Delete enforces the same rule as CanDelete and throws rather than returning an
            // error.
            if (this.All.Where(ps => ps.Id == id).Any(ps => ps.PeopleWithStatus.Any()))
            {
                throw new InvalidOperationException(ErrorMessages.StatusHasAssignedPeople);
            }

            base.Delete(id);
        }

        /// <inheritdoc />
        public override void InsertOrUpdate(PersonStatus entity)
        {
            // Checked before IsNameDuplicate, which reads entity.Name.
            if (entity == null)
            {
                throw new ArgumentNullException("entity");
            }

            // This check uses only the locally tracked entities, not the store.
            if (this.IsNameDuplicate(entity))
            {
                throw new InvalidOperationException(string.Format(System.Globalization.CultureInfo.CurrentUICulture, ErrorMessages.DuplicatePersonStatusName, entity.Name));
            }

            base.InsertOrUpdate(entity);
        }

        /// <inheritdoc />
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public override ValidationResult<PersonStatus> ValidateProperty(PersonStatus entity, System.Linq.Expressions.Expression<Func<PersonStatus, object>> propertyDescriptor)
        {
            var returnValue = base.ValidateProperty(entity, propertyDescriptor);

            // Only a name change triggers the uniqueness check; other properties get the base
            // result only.
            var propertyName = this.GetPropertyName<object>(propertyDescriptor);

            if (propertyName == this.namePropertyName)
            {
                this.ValidateNameUniqueness(entity, returnValue);
            }

            return returnValue;
        }

        /// <inheritdoc />
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public override ValidationResult<PersonStatus> Validate(PersonStatus entity)
        {
            var returnValue = base.Validate(entity);

            // Full validation queries the store, so names saved by other contexts are also caught.
            this.ValidateNameUniqueness(entity, returnValue, true);

            return returnValue;
        }

        /// <summary>
        /// Validates the name uniqueness of the <paramref name="entity"/>.
        /// </summary>
        /// <param name="entity">The entity to validate.</param>
        /// <param name="returnValue">The return value.</param>
        /// <param name="alwaysFresh">Indicates whether the validation should alwais be made with
        /// a fresh instance of a data set.</param>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        private void ValidateNameUniqueness(PersonStatus entity, ValidationResult<PersonStatus> returnValue, bool alwaysFresh = false)
        {
            if (this.IsNameDuplicate(entity, alwaysFresh))
            {
                var message = string.Format(System.Globalization.CultureInfo.CurrentUICulture, ErrorMessages.DuplicatePersonStatusName, entity.Name);
                returnValue.PropertyValidationErrors.Add(new PropertyValidationError(this.namePropertyName, message));
            }
        }

        /// <summary>
        /// Checks whether the name of the <paramref name="entity"/> is duplicate.
        /// </summary>
        /// <param name="entity">The entity that is being checked</param>
        /// <param name="alwaysFresh">Indicates whether the check should alwais be made with
        /// a fresh instance of a data set.</param>
        /// <returns>True if the name is duplicate. False, otherwise</returns>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        private bool IsNameDuplicate(PersonStatus entity, bool alwaysFresh = false)
        {
            if (alwaysFresh)
            {
                // The store query compares lower-cased names and excludes the entity by
                // identifier; a new entity with identifier 0 is compared against all stored rows.
                var loweredName = entity.Name == null ? null : entity.Name.ToLower();
                return this.GetDataSet().Any(p => p.Id != entity.Id && p.Name.ToLower() == loweredName);
            }

            // The local check excludes the entity by reference and ignores case ordinally; it sees
            // only entities already loaded or added in this context.
            return this.GetDataSet().Local.Any(p => p != entity && string.Equals(p.Name, entity.Name, StringComparison.OrdinalIgnoreCase));
        }

        /// <inheritdoc />
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public override void InsertGraph(PersonStatus entity)
        {
            // Graph insertion with a person status as root is always refused.
            throw new NotSupportedException(ErrorMessages.PersonContextNotSupportedGraphRoot);
        }
    }
}
