using System;
using System.Linq.Expressions;
using ObroRio.EasyAccess.Data.DataLayer.Facades;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model.Visualization;

namespace ObroRio.EasyAccess.Common.Services.Manipulators
{
    /// <summary>
    /// Encapsulates the creation and manipulation of <see cref="FloorPlan"/> entities.
    /// </summary>
    public class FloorPlanManipulator : IEntityManipulator<FloorPlan, int>, IEntityValidator<FloorPlan, int>
    {
        private readonly IFloorPlansManager manager;

        /// <summary>
        /// Initializes a new instance of the <see cref="FloorPlanManipulator"/> class.
        /// </summary>
        /// <param name="manager">The manager to use for manipulating the <see cref="FloorPlan"/>.</param>
        public FloorPlanManipulator(IFloorPlansManager manager)
        {
            // The manager is stored without a null check. A null argument shows up only when a
            // method below first uses it.
            this.manager = manager;
        }

        /// <summary>
        /// Creates a new <see cref="FloorPlan"/> entity.
        /// </summary>
        /// <returns>The newly created entity.</returns>
        public FloorPlan CreateNew()
        {
            // New floor plans are made by the manager, which applies any defaults they need.
            return this.manager.CreateNew();
        }

        /// <summary>
        /// Inserts or updates an entity.
        /// </summary>
        /// <param name="entity">The <see cref="FloorPlan"/> entity to insert or update.</param>
        public void InsertOrUpdate(FloorPlan entity)
        {
            // One method covers both saving a new plan and updating an existing one. The manager
            // picks the path.
            this.manager.InsertOrUpdate(entity);
        }

        /// <summary>
        /// Validates the property of the given <see cref="FloorPlan"/> entity.
        /// </summary>
        /// <param name="entity">The <see cref="FloorPlan"/> entity to validate.</param>
        /// <param name="propertyDescriptor">References the property to validate.</param>
        /// <returns>The <see cref="ValidationResult"/> for the validation.</returns>
        public ValidationResult<FloorPlan> ValidateProperty(FloorPlan entity, Expression<Func<FloorPlan, object>> propertyDescriptor)
        {
            // The property expression is forwarded unchanged. The manager decides what the named
            // property must satisfy.
            return this.manager.ValidateProperty(entity, propertyDescriptor);
        }

        /// <summary>
        /// Validates the given entity.
        /// </summary>
        /// <param name="entity">The <see cref="FloorPlan"/> entity to validate.</param>
        public ValidationResult<FloorPlan> Validate(FloorPlan entity)
        {
            // The manager's result is returned without being inspected or changed.
            return this.manager.Validate(entity);
        }

        /// <summary>
        /// Resets all changes for the given entity.
        /// </summary>
        /// <remarks>Use this only for existing entities.</remarks>
        /// <param name="untypedEntity">The entity to reset.</param>
        public void RevertChanges(object untypedEntity)
        {
            // Only FloorPlan instances get past this cast. Any other non-null object throws
            // InvalidCastException before the manager is reached, and null passes through as a
            // null plan.
            this.manager.RevertChanges((FloorPlan)untypedEntity);
        }
    }
}
