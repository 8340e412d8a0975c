namespace ObroRio.EasyAccess.Data.Model.Logging
{
    using System;
    using System.ComponentModel.DataAnnotations.Schema;

    /// <summary>
    /// Entry to logs.
    /// </summary>
    public class LogEntry : IEntity<int>
    {
        #region Public Properties

        /// <summary>
        /// Gets or sets unique identifier.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Gets or sets username of logged user.
        /// </summary>
        public string Username { get; set; }

        /// <summary>
        /// Gets or sets time stamp of log entry.
        /// </summary>
        public DateTime TimeStamp { get; set; }

        /// <summary>
        /// Gets or sets data written to log.
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        /// Gets or sets type of log.
        /// </summary>
        [ForeignKey("LogTypeId")]
        public LogType LogType { get; set; }

        /// <summary>
        /// Gets or sets type ID of log.
        /// </summary>
        public int LogTypeId { get; set; }

        /// <summary>
        /// Gets or sets event of log.
        /// </summary>
        [ForeignKey("EventId")]
        public LogEvent LogEvent { get; set; }

        /// <summary>
        /// Gets or sets event ID of log.
        /// </summary>
        public int? EventId { get; set; }

        #endregion
    }
}
