namespace ObroRio.EasyAccess.Data.Model.Reports
{
    public enum ReportTemplateTextType
    {
        /// <summary>
        /// The report title.
        /// </summary>
        Title = 1,
        /// <summary>
        /// The main content or body of the report.
        /// </summary>
        Content = 2,
        /// <summary>
        /// Content to be displayed before the signature line.
        /// </summary>
        Signature = 3,
    }
}
