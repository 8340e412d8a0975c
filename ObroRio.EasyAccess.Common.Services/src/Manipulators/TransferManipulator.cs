using System;
using System.Linq.Expressions;
using ObroRio.EasyAccess.Data.DataLayer.Facades;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.ReadStore.Jobs;

namespace ObroRio.EasyAccess.Common.Services.Manipulators
{
    /// <summary>
    /// Transfer comes from the read store, so this adapter validates everything and never saves or
    /// reverts.
    /// </summary>
    public class TransferManipulator : IEntityManipulator<Transfer, int>
    {
        /// <summary>
        /// This method validates given property of the given Transfer object.
        /// </summary>
        /// <param name="entity">Given Transfer entity.</param>
        /// <param name="propertyDescriptor">Property descriptor.</param>
        /// <returns>Validation result.</returns>
        public ValidationResult<Transfer> ValidateProperty(Transfer entity, Expression<Func<Transfer, object>> propertyDescriptor)
        {
            // An empty result built on the entity; the descriptor is never inspected, so every
            // property passes.
            return new ValidationResult<Transfer>(entity);
        }

        /// <summary>
        /// This method validates given Transfer entity.
        /// </summary>
        /// <param name="entity">Given Transfer entity.</param>
        /// <returns>Validation result.</returns>
        public ValidationResult<Transfer> Validate(Transfer entity)
        {
            // Reports the entity as valid without checking any field, including a null entity.
            return new ValidationResult<Transfer>(entity);
        }

        /// <summary>
        /// This method creates new Transfer entity.
        /// </summary>
        /// <returns>New Transfer entity.</returns>
        public Transfer CreateNew()
        {
            // A bare instance that no manager fills in.
            return new Transfer();
        }

        /// <summary>
        /// This method insert or update given entity.
        /// </summary>
        /// <param name="entity">Given entity.</param>
        public void InsertOrUpdate(Transfer entity)
        {
        }

        /// <summary>
        /// This method reverts changes on given untyped object.
        /// </summary>
        /// <param name="untypedEntity">Given untyped object of Transfer.</param>
        public void RevertChanges(object untypedEntity)
        {
        }
    }
}
