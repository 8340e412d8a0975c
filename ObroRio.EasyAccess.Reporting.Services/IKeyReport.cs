namespace ObroRio.EasyAccess.Reporting.Services
{
    /// <summary>
    /// A key receipt or key return report, ready to be created. Language and text version may be
    /// changed (by the print dialog) before CreateReport is called.
    /// </summary>
    public interface IKeyReport
    {
        /// <summary>True when the user asked to choose language and text version before printing.</summary>
        bool ShouldAskUser { get; }

        /// <summary>The ReportTemplateName of the report (key receipt or medium return).</summary>
        int ReportTemplateNameId { get; }

        /// <summary>The LanguageOption the report texts are taken in.</summary>
        int Language { get; set; }

        /// <summary>The ReportTemplateTextVersion the report texts are taken from.</summary>
        int TemplateTextVersionId { get; set; }

        /// <summary>Writes the report and returns its file name; null when nothing is to be printed.</summary>
        string CreateReport();
    }
}
