/*
 * Puts an IVntManager behind the generic manipulator contract for VntDevice. Validation, saving
 * and reverting are passed straight to the manager, while CreateNew is refused, so the devices
 * handled here must be obtained by other means.
 */
namespace ObroRio.EasyAccess.Common.Services.Manipulators
{
    using System;
    using System.Linq.Expressions;

    using ObroRio.EasyAccess.Common.Services.SeaNet;
    using ObroRio.EasyAccess.Data.DataLayer.Facades;
    using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
    using ObroRio.EasyAccess.Data.Model.GarbeRia;

    /// <summary>
    /// Represents VNT manipulator.
    /// </summary>
    public class VntManipulator : IEntityManipulator<VntDevice, int>
    {
        /// <summary>
        /// Instance of VNT manager.
        /// </summary>
        private readonly IVntManager vntManager;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="vntManager">Instance of VNT manager.</param>
        public VntManipulator(IVntManager vntManager)
        {
            // Stored without a null check, so a null manager fails only on the first forwarded
            // call, with a NullReferenceException.
            this.vntManager = vntManager;
        }

        #region IEntityManipulator<VntDevice,int> Members

        public ValidationResult<VntDevice> ValidateProperty(VntDevice entity, Expression<Func<VntDevice, object>> propertyDescriptor)
        {
            return this.vntManager.ValidateProperty(entity, propertyDescriptor);
        }

        public ValidationResult<VntDevice> Validate(VntDevice entity)
        {
            return this.vntManager.Validate(entity);
        }

        public VntDevice CreateNew()
        {
            // Throws on every call, and the exception message is just the method name, CreateNew.
            throw new NotSupportedException("CreateNew");
        }

        public void InsertOrUpdate(VntDevice entity)
        {
            // Saving goes through the manager's InsertOrUpdate, so the choice between insert and
            // update is made there.
            this.vntManager.InsertOrUpdate(entity);
        }

        public void RevertChanges(object untypedEntity)
        {
            this.vntManager.RevertChanges(untypedEntity);
        }

        #endregion
    }
}
