namespace ObroRio.EasyAccess.Common.Core
{
    /// <summary>
    /// Application-wide state that the locking plan import leaves for the main window.
    /// </summary>
    public static class GarveDexApplication
    {
        /// <summary>
        /// Id of the locking plan the last import wrote.
        /// </summary>
        public static int LastImportedPlanId { get; set; }

        /// <summary>
        /// Set by an import into a plan that is open, so the main window reloads its data.
        /// </summary>
        public static bool IsDataRefreshAfterImportRequired { get; set; }
    }
}
