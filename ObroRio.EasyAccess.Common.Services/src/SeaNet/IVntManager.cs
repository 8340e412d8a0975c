namespace ObroRio.EasyAccess.Common.Services.SeaNet
{
    using System;
    using System.Collections.Generic;
    using System.Linq.Expressions;

    using ObroRio.EasyAccess.Data.DataLayer.Facades;
    using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
    using ObroRio.EasyAccess.Data.Model.GarbeRia;

    /// <summary>
    /// Provides management of VNT devices.
    /// </summary>
    public interface IVntManager : ISeaNetManager
    {
        /// <summary>
        /// Gets the IEntityManipulator for VNT devices.
        /// </summary>
        IEntityManipulator<VntDevice, int> VntManipulator { get; }

        /// <summary>
        /// Validates the specified VNT device.
        /// </summary>
        /// <param name="entity">The VNT device.</param>
        /// <returns>The validation result.</returns>
        ValidationResult<VntDevice> Validate(VntDevice entity);

        /// <summary>
        /// Validates a single property of the specified VNT device.
        /// </summary>
        /// <param name="entity">The VNT device.</param>
        /// <param name="propertyDescriptor">The property to validate.</param>
        /// <returns>The validation result.</returns>
        ValidationResult<VntDevice> ValidateProperty(VntDevice entity, Expression<Func<VntDevice, object>> propertyDescriptor);

        /// <summary>
        /// Inserts or updates the specified VNT device.
        /// </summary>
        /// <param name="entity">The VNT device.</param>
        void InsertOrUpdate(VntDevice entity);

        /// <summary>
        /// Reverts all pending changes of the specified entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        void RevertChanges(object entity);

        /// <summary>
        /// Gets all VNT devices of the current locking plan.
        /// </summary>
        IEnumerable<VntDevice> GetAllVntsForCurrentLockingPlan();

        /// <summary>
        /// Gets all VNT devices of the specified locking plan.
        /// </summary>
        /// <param name="id">The locking plan id.</param>
        IEnumerable<VntDevice> GetAllVntsForLockingPlan(int id);

        /// <summary>
        /// Gets all programmed VNT devices of the current locking plan.
        /// </summary>
        IEnumerable<VntDevice> GetAllProgrammedVntsForCurrentLockingPlan();

        /// <summary>
        /// Returns true if any VNT device exists.
        /// </summary>
        bool ExistsAnyVntDevice();

        /// <summary>
        /// Returns true if any active VNT device exists.
        /// </summary>
        bool HasActiveVntDevices();

        /// <summary>
        /// Gets the VNT device with its details.
        /// </summary>
        /// <param name="vntId">The VNT device id.</param>
        VntDevice GetVntWithDetails(int vntId);

        /// <summary>
        /// Returns the possible languages and their translations.
        /// </summary>
        /// <param name="refresh">If true, the cached values are ignored and re-read from the local db.</param>
        IDictionary<int, string> GeLanguageIdsAndNames(bool refresh = true);
    }
}
