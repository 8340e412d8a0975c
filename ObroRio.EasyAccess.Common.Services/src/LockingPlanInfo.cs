namespace ObroRio.EasyAccess.Common.Services
{
    /// <summary>
    /// Class LockingPlanInfo.
    /// </summary>
    public class LockingPlanInfo
    {
        #region Properties

        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>The identifier.</value>
        public int Id { get; set; }

        /// <summary>
        /// Gets or sets the locking plan number.
        /// </summary>
        /// <value>The locking plan number.</value>
        public string LockingPlanNumber { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is imported.
        /// </summary>
        /// <value><c>true</c> if this instance is imported; otherwise, <c>false</c>.</value>
        public bool IsImported { get; set; }

        /// <summary>
        /// Gets or sets the philosophy.
        /// </summary>
        /// <value>The philosophy.</value>
        public ObroRio.EasyAccess.Common.Core.Philosophy.Philosophy Philosophy { get; set; }

        #endregion
    }
}
