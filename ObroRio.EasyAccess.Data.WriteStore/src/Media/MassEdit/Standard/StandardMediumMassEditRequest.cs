namespace ObroRio.EasyAccess.Data.WriteStore.Media.MassEdit.Standard
{
    using System.Collections.Generic;

    using ObroRio.EasyAccess.Data.WriteStore.Modifications;

    /// <summary>
    /// Concrete standard media mass edit request.
    /// </summary>
    public class StandardMediumMassEditRequest : MediumMassEditRequest
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StandardMediumMassEditRequest"/> class.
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
        public StandardMediumMassEditRequest(int lockingPlanId, string userName, IEnumerable<IEntityModificationsPackage> modifiedEntities)
            : base(lockingPlanId, userName, modifiedEntities)
        {
        }
    }
}
