namespace ObroRio.EasyAccess.Common.Services.Security.Data
{
    /// <summary>
    /// Define all Licensing actions.
    /// </summary>
    /// <remarks>
    /// There is not yet any screen related to Licensing. This is just a prepared placeholder.
    /// </remarks>
    public static class LicensingActions
    {
        /// <summary>
        /// Code 10001.
        /// </summary>
        public const int LicensingActivate = ActionsBases.LicensingActionsBase + 1;

        /// <summary>
        /// Code 10002.
        /// </summary>
        public const int LicensingDeactivate = ActionsBases.LicensingActionsBase + 2;

        /// <summary>
        /// Code 10003, the grid variant of deactivation.
        /// </summary>
        public const int LicensingDeactivateInGrid = ActionsBases.LicensingActionsBase + 3;
    }
}
