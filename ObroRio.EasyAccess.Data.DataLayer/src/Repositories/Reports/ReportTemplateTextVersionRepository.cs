namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Reports
{
    using Data.Model.Reports;
    using Utility.Logging;

    /// <summary>
    /// Represents the repository for report template text versions.
    /// </summary>
    public class ReportTemplateTextVersionRepository : LocalizationKeyCodeTableRepository<ReportTemplateTextVersion>, IReportTemplateTextVersionRepository
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ReportTemplateTextVersionRepository"/> class.
        /// </summary>
        /// <param name="unitOfWork">The unit of work of the data source which operations are performed on.</param>
        /// <param name="logger">The logger</param>
        public ReportTemplateTextVersionRepository(IUnitOfWork unitOfWork, ILogger logger)
            : base(unitOfWork, logger)
        {
        }
    }
}
