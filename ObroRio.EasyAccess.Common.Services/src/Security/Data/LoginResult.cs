namespace ObroRio.EasyAccess.Common.Services.Security.Data
{
    /// <summary>
    /// Represents the result of login attempt.
    /// </summary>
    public enum LoginResult
    {
        /// <summary>
        /// Login has succeeded.
        /// </summary>
        Success,

        /// <summary>
        /// Secondary login is required.
        /// </summary>
        SecondaryLoginRequired,

        /// <summary>
        /// Login has failed due to wrong credentials.
        /// </summary>
        FailureWrongLogin,

        /// <summary>
        /// Login has failed because the user has no viable permissions.
        /// </summary>
        FailureNoPermissions,

        /// <summary>
        /// Login failed because the lockingplan in not active.
        /// </summary>
        FailureLockingPlanIsDisabled
    }
}
