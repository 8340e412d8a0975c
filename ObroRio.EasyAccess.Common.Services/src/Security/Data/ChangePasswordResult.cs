namespace ObroRio.EasyAccess.Common.Services.Security.Data
{
    /// <summary>
    /// Represents the result of a password change.
    /// </summary>
    public enum ChangePasswordResult
    {
        /// <summary>
        /// Password change has succeeded.
        /// </summary>
        Success,

        /// <summary>
        /// The old password is incorrect.
        /// </summary>
        FailureIncorrectOldPassword,

        /// <summary>
        /// The new password has no valid format.
        /// </summary>
        FailureFormatNotValid,

        /// <summary>
        /// The old and the new password are the same.
        /// </summary>
        FailureTheSameOldAndNewPassword,

        /// <summary>
        /// The user manager cannot change passwords.
        /// </summary>
        NotSupported
    }
}
