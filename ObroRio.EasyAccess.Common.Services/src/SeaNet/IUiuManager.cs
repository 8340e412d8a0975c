namespace ObroRio.EasyAccess.Common.Services.SeaNet
{
    using System;
    using System.Collections.Generic;
    using System.Linq.Expressions;

    using ObroRio.EasyAccess.Data.DataLayer.Facades;
    using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
    using ObroRio.EasyAccess.Data.Model.Components;
    using ObroRio.EasyAccess.Data.Model.GarbeRia;

    /// <summary>
    /// Provides management of UIU devices.
    /// </summary>
    public interface IUiuManager : ISeaNetManager
    {
        /// <summary>
        /// Gets the IEntityManipulator for UIU devices.
        /// </summary>
        IEntityManipulator<UiuDevice, int> UiuManipulator { get; }

        /// <summary>
        /// Validates the specified UIU device.
        /// </summary>
        /// <param name="entity">The UIU device.</param>
        /// <returns>The validation result.</returns>
        ValidationResult<UiuDevice> Validate(UiuDevice entity);

        /// <summary>
        /// Validates a single property of the specified UIU device.
        /// </summary>
        /// <param name="entity">The UIU device.</param>
        /// <param name="propertyDescriptor">The property to validate.</param>
        /// <returns>The validation result.</returns>
        ValidationResult<UiuDevice> ValidateProperty(UiuDevice entity, Expression<Func<UiuDevice, object>> propertyDescriptor);

        /// <summary>
        /// Inserts or updates the specified UIU device.
        /// </summary>
        /// <param name="entity">The UIU device.</param>
        void InsertOrUpdate(UiuDevice entity);

        /// <summary>
        /// Reverts all pending changes of the specified entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        void RevertChanges(object entity);

        /// <summary>
        /// Gets all UIU devices of the current locking plan.
        /// </summary>
        IEnumerable<UiuDevice> GetAllUiusForCurrentLockingPlan();

        /// <summary>
        /// Gets all programmed UIU devices of the current locking plan.
        /// </summary>
        IEnumerable<UiuDevice> GetAllProgrammedUiusForCurrentLockingPlan();

        /// <summary>
        /// Gets all UIU devices of the specified locking plan.
        /// </summary>
        /// <param name="id">The locking plan id.</param>
        IEnumerable<UiuDevice> GetAllUiusForLockingPlan(int id);

        /// <summary>
        /// Returns true if any UIU device exists.
        /// </summary>
        bool ExistsAnyUiuDevice();

        /// <summary>
        /// Gets the UIU device with its details.
        /// </summary>
        /// <param name="uiuId">The UIU device id.</param>
        UiuDevice GetUiuWithDetails(int uiuId);

        /// <summary>
        /// Gets the components which can be assigned to the specified UIU device.
        /// </summary>
        /// <param name="uiuId">The UIU device id.</param>
        IEnumerable<ElectronicComponent> GetAvailableComponentsForUiu(int uiuId);
    }
}
