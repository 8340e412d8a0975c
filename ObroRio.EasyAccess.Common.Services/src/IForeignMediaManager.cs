namespace ObroRio.EasyAccess.Common.Services
{
    using ObroRio.EasyAccess.Data.DataLayer.Facades;
    using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
    using ObroRio.EasyAccess.Data.Model.Media;
    using System;
    using System.Collections.Generic;
    using System.Linq.Expressions;

    /// <summary>
    /// The purpose of this manager is to support operations on medias in an external Lockingplan.
    /// </summary>
    /// <remarks>
    /// This manager is similar to <see cref="IMediaManager"/> but this one operates on media of an external (not currently used) Lockingplan.
    /// </remarks>
    public interface IForeignMediaManager : IMediaManager, ITimeProfileManager, ITimeZoneManager
    {
        /// <summary>
        /// Gets the foreign media manipulator.
        /// </summary>
        IEntityManipulator<Medium, int> ForeignMediaManipulator { get; }

        /// <summary>
        /// Validates a single property of the specified <see cref="ForeignMedium"/>. It is recommended to use this to prevent unnecessary database hits.
        /// </summary>
        /// <returns>If the result is valid an "empty" <see cref="ValidationResult{ForeignMedium}"/> will be returned. If invalid a valid object containing all violated <see cref="ValidationRule"/>s along with <see cref="ValidationError"/>s.</returns>
        ValidationResult<ForeignMedium> ValidateMediaProperty(ForeignMedium entity, Expression<Func<ForeignMedium, object>> propertyDescriptor);

        /// <summary>
        /// Validates a whole <see cref="ForeignMedium"/> that is passed to this method.
        /// </summary>
        /// <returns>If the result is valid an "empty" <see cref="ValidationResult{ForeignMedium}"/> will be returned. If invalid a valid object containing all violated <see cref="ValidationRule"/>s along with <see cref="ValidationError"/>s.</returns>
        ValidationResult<ForeignMedium> ValidateMedium(ForeignMedium entity);

        /// <summary>
        /// Create a new foreign medium.
        /// </summary>
        ForeignMedium CreateNewForeignMedium();

        /// <summary>
        /// Insert or update a foreign medium.
        /// </summary>
        /// <param name="entity">The foreign medium to store.</param>
        void InsertOrUpdateForeignMedium(Medium entity);

        /// <summary>
        /// Gets all foreign media with full details for locking plan.
        /// </summary>
        /// <param name="lockingplanId">The locking plan identifier.</param>
        IEnumerable<ForeignMedium> GetAllForeignMediaFullDetailsForLockingPlan(int lockingplanId);

        /// <summary>
        /// Gets a single foreign medium with full details.
        /// </summary>
        /// <param name="id">The id.</param>
        ForeignMedium GetForeignMediumFullDetails(int id);

        /// <summary>
        /// Method to update medium order.
        /// </summary>
        /// <param name="modifiedMedium">modified media.</param>
        void UpdateMediumOrder(IEnumerable<Tuple<int,int>> modifiedMedium);
    }
}
