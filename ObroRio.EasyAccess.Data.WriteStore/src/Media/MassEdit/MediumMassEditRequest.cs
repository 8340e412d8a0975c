namespace ObroRio.EasyAccess.Data.WriteStore.Media.MassEdit
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using ObroRio.EasyAccess.Data.WriteStore.Modifications;

    /// <summary>
    /// The medium mass edit request.
    /// </summary>
    public class MediumMassEditRequest : IRequest
    {
        #region Properties
        /// <summary>
        /// Gets the request identifier.
        /// </summary>
        public Guid RequestId { get; private set; }

        /// <summary>
        /// Gets the locking plan identifier.
        /// </summary>
        public int LockingplanId { get; private set; }

        /// <summary>
        /// Gets the user name.
        /// </summary>
        public string Username { get; private set; }

        /// <summary>
        /// Gets the modification packages.
        /// </summary>
        public IEnumerable<IEntityModificationsPackage> ModifiedEntities { get; private set; }
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="MediumMassEditRequest"/> class.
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
        public MediumMassEditRequest(int lockingPlanId, string userName, IEnumerable<IEntityModificationsPackage> modifiedEntities)
        {
            // A null collection is rejected here, so the handler can always enumerate
            // ModifiedEntities.
            if (modifiedEntities == null)
            {
                throw new ArgumentNullException("modifiedEntities");
            }

            // Each request gets a fresh id, which both success and fail responses echo back.
            this.RequestId = Guid.NewGuid();
            this.LockingplanId = lockingPlanId;
            this.Username = userName;
            // Copied to an array so that later changes to the caller's collection, or a lazy
            // query, do not affect the request, and enumeration happens only once.
            this.ModifiedEntities = modifiedEntities.ToArray();
        }
    }
}
