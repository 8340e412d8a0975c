namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Reports
{
    using Data.Model.Reports;
    using Utility.Logging;

    /// <summary>
    /// Represents the repository for report template names.
    /// </summary>
    public class ReportTemplateNameRepository : LocalizationKeyCodeTableRepository<ReportTemplateName>, IReportTemplateNameRepository
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ReportTemplateNameRepository"/> class.
        /// </summary>
        /// <param name="unitOfWork">The unit of work of the data source which operations are performed on.</param>
        /// <param name="logger">The logger</param>
        public ReportTemplateNameRepository(IUnitOfWork unitOfWork, ILogger logger)
            : base(unitOfWork, logger)
        {
        }
    }
}
