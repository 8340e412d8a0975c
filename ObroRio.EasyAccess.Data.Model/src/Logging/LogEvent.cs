namespace ObroRio.EasyAccess.Data.Model.Logging
{
    using System.Linq.Expressions;
    using Common;

    /// <summary>
    /// Contains available event types;
    /// </summary>
    public class LogEvent : LocalizationKeyCodeTable
    {
        #region Constants

        /// <summary>
        /// Log in of user.
        /// </summary>
        public const int LogInOfUser = 1;

        /// <summary>
        /// Log out of user.
        /// </summary>
        public const int LogOutOfUser = 2;

        /// <summary>
        /// User role changes.
        /// </summary>
        public const int UserRoleChanges = 3;

        /// <summary>
        /// Password changes.
        /// </summary>
        public const int PasswordChanges = 4;

        /// <summary>
        /// Access attempts.
        /// </summary>
        public const int AccessAttempts = 5;

        /// <summary>
        /// Licensing changes.
        /// </summary>
        public const int LicensingChanges = 6;

        /// <summary>
        /// Update of SW.
        /// </summary>
        public const int UpdateOfSw = 7;

        /// <summary>
        /// Import from Navision.
        /// </summary>
        public const int ImportFromNavision = 8;

        /// <summary>
        /// Synchronization data to SEP also called <code>VinetOnline</code>.
        /// </summary>
        public const int SepSynchronization = 9;

        /// <summary>
        /// Complete export.
        /// </summary>
        public const int ExportComplete = 10;

        /// <summary>
        /// Backup.
        /// </summary>
        public const int Backup = 11;

        /// <summary>
        /// Import via CSV data file.
        /// </summary>
        public const int ImportCsv = 12;

        /// <summary>
        /// Export via CSV data file.
        /// </summary>
        public const int ExportCsv = 13;

        /// <summary>
        /// Restore.
        /// </summary>
        public const int Restore = 14;

        /// <summary>
        /// Synchronization between UIU devices and the software.
        /// </summary>
        public const int UiuSynchronization = 15;

        /// <summary>
        /// Synchronization between VNT devices and the software.
        /// </summary>
        public const int VntSynchronization = 16;

        /// <summary>
        /// Synchronization between TableTanks and the software.
        /// </summary>
        public const int TableTankReaderSynchronization = 17;
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the code.
        /// </summary>
        public string Code { get; set; }

        #endregion
    }
}
