namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Reports
{
    using System.Data.Entity;
    using System.Linq;
    using Data.Model.Reports;
    using Utility.Logging;

    /// <summary>
    /// Repository for report templates.
    /// </summary>
    public class ReportTemplateRepository : Repository<ReportTemplate, int>, IReportTemplateRepository
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ReportTemplateRepository"/> class.
        /// </summary>
        /// <param name="unitOfWork">The unit of work of the data source which operations are performed on.</param>
        /// <param name="logger">The logger</param>
        public ReportTemplateRepository(IUnitOfWork unitOfWork, ILogger logger)
            : base(unitOfWork, logger)
        {
        }

        /// <inheritdoc />
        public bool IsEntityNew(ReportTemplate entity)
        {
            // An identifier of 0 marks an entity that has not been stored yet.
            return entity.Id.Equals(0);
        }

        /// <inheritdoc />
        public ReportTemplatePhoto GetPhoto(int reportTemplateId)
        {
            // Returns null when the template does not exist or has no logo; SingleOrDefault throws
            // if the identifier matched more than one row.
            return this.All
                        .Where(e => e.Id == reportTemplateId)
                        .Include(e => e.Logo)
                        .Select(e => e.Logo)
                        .SingleOrDefault();
        }
    }
}
