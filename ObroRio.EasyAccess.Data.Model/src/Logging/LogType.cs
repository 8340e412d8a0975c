namespace ObroRio.EasyAccess.Data.Model.Logging
{
    using System.Linq.Expressions;
    using Common;

    /// <summary>
    /// Contains available log types;
    /// </summary>
    public class LogType : LocalizationKeyCodeTable
    {
        #region Constants

        /// <summary>
        /// System log.
        /// </summary>
        public const int SystemLog = 1;

        /// <summary>
        /// Management log.
        /// </summary>
        public const int ManagementLog = 2;

        #endregion
    }
}
