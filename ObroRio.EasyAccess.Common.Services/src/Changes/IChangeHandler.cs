namespace ObroRio.EasyAccess.Common.Services.Changes
{
    using ObroRio.EasyAccess.Data.Model.Jobs.Helpers;

    using ChangeType = ObroRio.EasyAccess.Data.Model.Jobs.Helpers.ChangeType;

    /// <summary>
    /// Defines behavior of a change result processor.
    /// </summary>
    public interface IChangeHandler
    {
        /// <summary>
        /// Gets the change type which the processor supports.
        /// </summary>
        ChangeType ChangeType { get; }

        /// <summary>
        /// Gets the affected entities based on the data within the modification.
        /// </summary>
        /// <param name="modification">Modification instance of the entity in question.</param>
        /// <returns>Affected entities.</returns>
        AffectedEntities GetAffectedEntities(IJobModification modification);

        /// <summary>
        /// Gets the revert affected entities based on the data within the modification.
        /// </summary>
        /// <param name="modification">The modification.</param>
        /// <returns>Affected entities.</returns>
        AffectedEntities GetRevertAffectedEntities(Data.Model.Jobs.EntityChange modification);

        /// <summary>
        /// Gets the entity affected by a change.
        /// </summary>
        /// <param name="entityId">The change id.</param>
        /// <returns>An entity.</returns>
        object GetEntity(int entityId);

        /// <summary>
        /// Converts string value of an entity to a strongly typed one.
        /// </summary>
        /// <param name="value">String value.</param>
        /// <returns>Strongly typed value.</returns>
        object ConvertValue(string value);

        /// <summary>
        /// Reverts the change for the <paramref name="entity"/>.
        /// </summary>
        /// <param name="entity">Entity of unknown type.</param>
        /// <param name="originalValue">For information purposes only; the original value.</param>
        /// <param name="newValue">The value to set in the <paramref name="entity"/>.</param>
        /// <param name="entityChangeInfo"> Information about the entity change</param>
        void RevertChange(object entity, object originalValue, object newValue, IEntityChangeInfo entityChangeInfo);
    }
}
