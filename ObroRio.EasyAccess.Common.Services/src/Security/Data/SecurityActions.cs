namespace ObroRio.EasyAccess.Common.Services.Security.Data
{
    /// <summary>
    /// Define all Security actions.
    /// </summary>
    public static class SecurityActions
    {
        /// <summary>
        /// Code 1, since the security base is 0.
        /// </summary>
        public const int OpenSecurityGroup = ActionsBases.SecurityActionsBase + 1;
    }
}
