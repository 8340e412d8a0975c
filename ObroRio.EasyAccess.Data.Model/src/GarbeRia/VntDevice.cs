namespace ObroRio.EasyAccess.Data.Model.GarbeRia
{
    using System.ComponentModel.DataAnnotations.Schema;

    /// <summary>
    /// Represents an VNT device.
    /// </summary>
    public class VntDevice : GarbeRiaDevice
    {
        /// <summary>
        /// Gets or sets the language.
        /// </summary>
        [ForeignKey("LanguageId")]
        public VntLanguage Language { get; set; }

        /// <summary>
        /// Gets or sets the language identifier.
        /// </summary>
        public int LanguageId { get; set; }

        /// <summary>
        /// Enables or disables validation of VNTs.
        /// </summary>
        public bool ValidationActive { get; set; }

        /// <summary>
        /// Gets or sets the validation interval of VNTs in days.
        /// </summary>
        public int ValidationDays { get; set; }

        /// <summary>
        /// Enables or disables collecting events.
        /// </summary>
        public bool CollectsEvents { get; set; }

        /// <summary>
        /// Gets or sets the count of events to record.
        /// </summary>
        public int EventsCount { get; set; }

        /// <summary>
        /// Gets or sets the delay time (in seconds) displaying the date time.
        /// </summary>
        public int TimeoutStartDelayTime { get; set; }

        /// <summary>
        /// Gets or sets the lock time.
        /// </summary>
        public int TimeoutMediumTime { get; set; }

        /// <summary>
        /// Gets or sets the area search timeout.
        /// </summary>
        public int TimeoutSearchError { get; set; }

        /// <summary>
        /// Gets or sets the timeout for invalid VNT key error.
        /// </summary>
        public int TimeoutIncorrectMedium { get; set; }

        /// <summary>
        /// Gets or sets the timeout for valid VNT key mutation.
        /// </summary>
        public int TimeoutMutationMediumOk { get; set; }

        /// <summary>
        /// Gets or sets the timeout for invalid VNT key mutation.
        /// </summary>
        public int TimeoutMutationMediumFailed { get; set; }
    }
}
