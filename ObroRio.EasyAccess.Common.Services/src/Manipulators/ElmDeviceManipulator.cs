using System;
using System.Linq.Expressions;
using ObroRio.EasyAccess.Data.DataLayer.Facades;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model.Devices;

namespace ObroRio.EasyAccess.Common.Services.Manipulators
{
    /// <summary>
    /// Encapsulates the creation and manipulation of <see cref="ElmDevice"/> entities.
    /// </summary>
    public class ElmDeviceManipulator : IEntityManipulator<ElmDevice, int>, IEntityValidator<ElmDevice, int>
    {
        private readonly IElmManager elmManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="ElmDeviceManipulator"/> class.
        /// </summary>
        /// <param name="elmManager">The ELM manager to use for manipulating the <see cref="ElmDevice"/>.</param>
        public ElmDeviceManipulator(IElmManager elmManager)
        {
            if (elmManager == null)
            {
                // The guard runs before the field is set, so a constructed instance always holds a
                // manager and later calls never fail on a null field.
                throw new ArgumentNullException("elmManager");
            }
            // This one manager serves every operation below. The adapter keeps no state of its
            // own, so all behaviour comes from the ELM manager.
            this.elmManager = elmManager;
        }

        /// <summary>
        /// Creates a new <see cref="ElmDevice"/> entity.
        /// </summary>
        /// <returns>The newly created entity.</returns>
        public ElmDevice CreateNew()
        {
            // Creation is left to the manager, so any defaults or tracking a new device needs are
            // applied there rather than in this adapter.
            return this.elmManager.CreateNewElm();
        }

        /// <summary>
        /// Inserts or updates an entity.
        /// </summary>
        /// <param name="entity">The <see cref="ElmDevice"/> entity to insert or update.</param>
        public void InsertOrUpdate(ElmDevice entity)
        {
            // One call covers both new and existing devices. The manager decides whether to insert
            // or update, so callers need not track which case applies.
            this.elmManager.InsertOrUpdateElm(entity);
        }

        /// <summary>
        /// Validates the property of the given entity.
        /// </summary>
        /// <param name="entity">The <see cref="ElmDevice"/> entity to validate.</param>
        /// <param name="propertyDescriptor">References the property to validate.</param>
        /// <returns>The <see cref="ValidationResult"/> for the validation.</returns>
        public ValidationResult<ElmDevice> ValidateProperty(ElmDevice entity, Expression<Func<ElmDevice, object>> propertyDescriptor)
        {
            // The property expression is passed on unchanged. Which property it names, and how it
            // is checked, is decided by the manager.
            return this.elmManager.ValidateElmProperty(entity, propertyDescriptor);
        }

        /// <summary>
        /// Validates the given entity.
        /// </summary>
        /// <param name="entity">The <see cref="ElmDevice"/> entity to validate.</param>
        public ValidationResult<ElmDevice> Validate(ElmDevice entity)
        {
            // The result is returned to the caller as is. This adapter never throws or acts on a
            // failed validation itself.
            return this.elmManager.ValidateElm(entity);
        }

        /// <summary>
        /// Resets all changes for the given entity.
        /// </summary>
        /// <remarks>Use this only for existing entities.</remarks>
        /// <param name="untypedEntity">The entity to reset.</param>
        public void RevertChanges(object untypedEntity)
        {
            // The entity stays untyped here. Whatever object the caller passes, including null or
            // a non-device, goes straight to the manager, which handles it.
            this.elmManager.RevertChanges(untypedEntity);
        }
    }
}
