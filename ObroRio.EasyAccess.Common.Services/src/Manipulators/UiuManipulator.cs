/*
 * Places an IUiuManager behind the generic manipulator contract for UiuDevice. Validation, saving
 * and reverting are forwarded unchanged, while creation is refused, so the devices passed to the
 * other methods must be obtained by other means.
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
    /// Represents UIU manipulator.
    /// </summary>
    public class UiuManipulator : IEntityManipulator<UiuDevice, int>
    {
        /// <summary>
        /// Instance of UIU manager.
        /// </summary>
        private readonly IUiuManager uiuManager;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="uiuManager">Instance of UIU manager.</param>
        public UiuManipulator(IUiuManager uiuManager)
        {
            // No null check is made, so a null manager shows up only as a NullReferenceException
            // on the first forwarded call.
            this.uiuManager = uiuManager;
        }

        #region IEntityManipulator<UiuDevice,int> Members

        public ValidationResult<UiuDevice> ValidateProperty(UiuDevice entity, Expression<Func<UiuDevice, object>> propertyDescriptor)
        {
            return this.uiuManager.ValidateProperty(entity, propertyDescriptor);
        }

        public ValidationResult<UiuDevice> Validate(UiuDevice entity)
        {
            return this.uiuManager.Validate(entity);
        }

        public UiuDevice CreateNew()
        {
            // Throws on every call, with no message, so this manipulator cannot supply new UIU
            // devices.
            throw new NotSupportedException();
        }

        public void InsertOrUpdate(UiuDevice entity)
        {
            this.uiuManager.InsertOrUpdate(entity);
        }

        public void RevertChanges(object untypedEntity)
        {
            this.uiuManager.RevertChanges(untypedEntity);
        }

        #endregion
    }
}
