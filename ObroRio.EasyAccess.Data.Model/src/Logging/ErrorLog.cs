namespace ObroRio.EasyAccess.Data.Model.Logging
{
    using System;

    /// <summary>
    /// Entry to error log.
    /// </summary>
    public class ErrorLog : IEntity<int>
    {
        #region Public Properties

        /// <summary>
        /// Gets or sets unique Id of log entry.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Gets or sets username of logged user.
        /// </summary>
        public string LoginName { get; set; }

        /// <summary>
        /// Gets or sets the time stamp of log entry.
        /// </summary>
        public DateTime TimeStamp { get; set; }

        /// <summary>
        /// Gets or sets the log error message.
        /// </summary>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// Gets or sets the log text.
        /// </summary>
        public string Content { get; set; }

        #endregion
    }
}
