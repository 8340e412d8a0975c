namespace ObroRio.EasyAccess.Data.WriteStore.Media.MassEdit.Focus
{
    using System.Collections.Generic;

    using ObroRio.EasyAccess.Data.WriteStore.Modifications;

    /// <summary>
    /// Concrete focus media mass edit request.
    /// </summary>
    public class FocusMediumMassEditRequest : MediumMassEditRequest
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FocusMediumMassEditRequest"/> class.
        /// </summary>
        /// <param name="lockingPlanId">
        /// The locking plan identifier.
        /// </param>
        /// <param name="userName">
        /// The user name.
        /// </param>
        /// <param name="modifiedEntities">
        /// The modified entities.
        /// </param>
        public FocusMediumMassEditRequest(int lockingPlanId, string userName, IEnumerable<IEntityModificationsPackage> modifiedEntities)
            : base(lockingPlanId, userName, modifiedEntities)
        {
        }
    }
}
