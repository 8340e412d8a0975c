namespace ObroRio.EasyAccess.Common.Services
{
    using ObroRio.EasyAccess.Data.DataLayer.Facades;
    using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
    using ObroRio.EasyAccess.Data.Model.Devices;
    using System;
    using System.Collections.Generic;
    using System.Linq.Expressions;

    /// <summary>
    /// The purpose of this manager is to support operations on exiting <see cref="ElmDevice"/>s.
    /// </summary>
    public interface IElmManager
    {
        /// <summary>
        /// Gets the device manipulator.
        /// </summary>
        IEntityManipulator<ElmDevice, int> DeviceManipulator { get; }

        /// <summary>
        ///  Create a new device in the context of current Lockingplan.
        /// </summary>
        /// <returns>The new <see cref="ElmDevice"/></returns>
        ElmDevice CreateNewElm();

        /// <summary>
        /// Insert or update a device.
        /// In case an update fails due to parallel modification, this method will try to merge the changes with those recent changes and then try an update again. If it fails again a <see cref="DbConcurrencyException{TModel}"/> will be thrown.
        /// </summary>
        /// <param name="device">Device to store</param>
        void InsertOrUpdateElm(ElmDevice device);

        /// <summary>
        /// Returns a <see cref="ValidationResult{ElmDevice}"/> object to indicate a possible violation of a backreference constraint.
        /// </summary>
        ValidationResult<ElmDevice> CanDeleteElm(ElmDevice device);

        /// <summary>
        /// Deletes a device.
        /// </summary>
        /// <param name="elmDeviceId">Device to delete</param>
        void DeleteElm(int elmDeviceId);

        /// <summary>
        /// Reverts all changes made to the object. All values shall be the same as when object was loaded for the first time
        /// </summary>
        void RevertChanges(object untypedEntity);

        /// <summary>
        /// Reverts all changes made to the object. All values shall be the same as when object was loaded for the first time.
        /// </summary>
        /// <param name="device">The device to reset</param>
        void RevertChanges(ElmDevice device);

        /// <summary>
        /// Validates a single property of the specified entity. It is recommended to use this to prevent unnecessary database hits.
        /// </summary>
        /// <returns>If the result is valid an "empty" <see cref="ValidationResult{Device}"/> will be returned. If invalid a valid object containing all violated <see cref="ValidationRule"/>s along with the errormessages.</returns>
        ValidationResult<ElmDevice> ValidateElmProperty(ElmDevice entity, Expression<Func<ElmDevice, object>> propertyDescriptor);

        /// <summary>
        /// Validates a whole <see cref="ElmDevice"/> that is passed to this method.
        /// </summary>
        /// <returns>If the result is valid an "empty" <see cref="ValidationResult{Device}"/> will be returned. If invalid a valid object containing all violated <see cref="ValidationRule"/>s along with the errormessages.</returns>
        ValidationResult<ElmDevice> ValidateElm(ElmDevice entity);

        /// <summary>
        /// Gets all elms.
        /// </summary>
        IEnumerable<ElmDevice> GetAllElms();

        /// <summary>
        /// Gets all elm devices with their related entities for current locking plan.
        /// </summary>
        /// <returns></returns>
        IEnumerable<ElmDevice> GetElmsForCurrentLockingPlan();

        /// <summary>
        /// Gets all elm devices with their related entities for the specified locking plan.
        /// </summary>
        /// <param name="lockingPlanId">The id of the locking plan from which elm devices are required</param>
        /// <returns></returns>
        IEnumerable<ElmDevice> GetElmsWithDetailsForLockingPlan(int lockingPlanId);

        /// <summary>
        /// Check if any Elm is available in Database.
        /// </summary>
        /// <returns></returns>
        bool ExistsAnyElm();

        /// <summary>
        /// Gets the complete elm device with details graph.
        /// </summary>
        ElmDevice GetElmWithDetails(int id);

        /// <summary>
        /// Sets the ELM device as forbidden to use the specified Media.
        /// </summary>
        /// <param name="elmDeviceId">The Id of the ELM device.</param>
        /// <param name="mediumCodes">The media to forbid.</param>
        void SetDeniedMedia(int elmDeviceId, IEnumerable<int> mediumCodes);

        /// <summary>
        /// Gets ELM device status Ids and names.
        /// </summary>
        /// <param name="refresh">if true the value is always loaded from the database</param>
        IDictionary<int, string> GetElmStatusIdsAndNames(bool refresh = false);
    }
}
