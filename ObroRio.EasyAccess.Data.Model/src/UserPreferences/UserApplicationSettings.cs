namespace ObroRio.EasyAccess.Data.Model.UserPreferences
{
    using Common;
    using System.ComponentModel.DataAnnotations.Schema;
    using Reports;
    using Security;

    /// <summary>
    /// Represents the saved user culture settings for particular user.
    /// </summary>
    public class UserApplicationSettings : IEntity<int>
    {
        /// <summary>
        /// Gets or sets the ID of the application settings.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// User that owns these application settings.
        /// </summary>
        [ForeignKey("UserId")]
        public User User { get; set; }

        /// <summary>
        /// ID of the user that owns these application settings.
        /// </summary>
        public int UserId { get; set; }

        /// <summary>
        /// Culture that which application should use.
        /// </summary>
        [ForeignKey("CultureId")]
        public LanguageOption Culture { get; set; }

        /// <summary>
        /// The culture identifier.
        /// </summary>
        public int CultureId { get; set; }

        /// <summary>
        /// Foreign key and property ref to the LanguageOption table for the "Language" property.
        /// </summary>
        [ForeignKey("DefaultTemplateLanguageOptionId")]
        public LanguageOption DefaultTemplateLanguageOption { get; set; }

        /// <summary>
        /// Property ref for foreign key reference to the LanguageOption table.
        /// </summary>
        public int DefaultTemplateLanguageOptionId { get; set; }

        /// <summary>
        /// Foreign key and property ref to the PrintOperation object for the "PrintOperation" property.
        /// </summary>
        [ForeignKey("DefaultTemplatePrintOperationId")]
        public PrintOperation DefaultTemplatePrintOperation { get; set; }

        /// <summary>
        /// Property ref for foreign key reference to print operation.
        /// </summary>
        public int DefaultTemplatePrintOperationId { get; set; }

        /// <summary>
        /// Foreign key and property ref to the Text Version object for the "Text Version" property.
        /// </summary>
        [ForeignKey("DefaultTemplateTextVersionId")]
        public ReportTemplateTextVersion DefaultTemplateTextVersion { get; set; }

        /// <summary>
        /// Property ref for foreign key reference to ReportTemplateTextVersionId.
        /// </summary>
        public int DefaultTemplateTextVersionId { get; set; }
    }
}
