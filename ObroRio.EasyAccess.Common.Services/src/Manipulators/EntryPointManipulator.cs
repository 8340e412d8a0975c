/*
 * Connects an IEntryPointsManager to the generic manipulator and validator contracts for
 * EntryPoint. Each member makes one call to the manager. Unlike most of its sibling adapters,
 * reverting is typed: the untyped object is cast before it is handed on.
 */
using System;
using System.Linq.Expressions;
using ObroRio.EasyAccess.Data.DataLayer.Facades;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model.Components;

namespace ObroRio.EasyAccess.Common.Services.Manipulators
{
    public class EntryPointManipulator : IEntityManipulator<EntryPoint, int>,
                                         IEntityValidator<EntryPoint, int>
    {
        private readonly IEntryPointsManager manager;

        public EntryPointManipulator(IEntryPointsManager manager)
        {
            this.manager = manager;
        }

        public EntryPoint CreateNew()
        {
            return manager.CreateNewEntryPoint();
        }

        public void InsertOrUpdate(EntryPoint entity)
        {
            manager.InsertOrUpdateEntryPoint(entity);
        }

        public ValidationResult<EntryPoint> ValidateProperty(EntryPoint entity,
                                                             Expression<Func<EntryPoint, object>> propertyDescriptor)
        {
            return manager.ValidatePropertyOnEntryPoint(entity, propertyDescriptor);
        }

        public ValidationResult<EntryPoint> Validate(EntryPoint entity)
        {
            return manager.ValidateEntryPoint(entity);
        }

        /// <summary>
        /// The explicit cast throws InvalidCastException for any object that is not an EntryPoint.
        /// A null reference passes the cast and reaches the manager as null.
        /// </summary>
        public void RevertChanges(object untypedEntity)
        {
            manager.RevertChangesOnEntryPoint((EntryPoint) untypedEntity);
        }
    }
}
