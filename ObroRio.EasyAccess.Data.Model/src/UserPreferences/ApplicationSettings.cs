using System;

namespace ObroRio.EasyAccess.Data.Model.UserPreferences
{
    /// <summary>
    /// Application-wide settings with no owning user, unlike the per-user preference entities.
    /// LastBackupDateTime is not nullable, so until a backup is recorded it holds
    /// DateTime.MinValue.
    /// </summary>
    public class ApplicationSettings : IEntity<int>
    {
        /// <inheritdoc />
        public int Id { get; set; }

        /// <summary>
        /// Gets or sets the number of days
        /// </summary>
        public int NumberOfDays { get; set; }

        /// <summary>
        /// Gets or sets the last backup date time.
        /// </summary>
        public DateTime LastBackupDateTime { get; set; }

        /// <summary>
        /// Gets or sets the LogsConservationTimeEnabled for Total logs
        /// </summary>
        public bool LogsConservationTimeEnabled { get; set; }

        /// <summary>
        /// Gets or sets the LogsConservationTime for Total logs
        /// </summary>
        public int LogsConservationTime { get; set; }
    }
}
