namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Reports
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;

    using Data.Model.Reports;
    using Utility.Logging;

    /// <summary>
    /// Represents the storage repository for report definitions.
    /// </summary>
    public class ReportDefinitionRepository : Repository<ReportDefinition, int>, IReportDefinitionRepository
    {
        /// <summary>
        /// The repository for report names.
        /// </summary>
        private IReportTemplateNameRepository nameRepository;

        /// <summary>
        /// Initializes a new instance of the <see cref="ReportDefinitionRepository"/> class.
        /// </summary>
        /// <param name="nameRepository">The name repository.</param>
        /// <param name="unitOfWork">The unit of work of the data source which operations are performed on.</param>
        /// <param name="logger">The logger</param>
        /// <exception cref="System.ArgumentNullException">If <paramref name="nameRepository"/> is null</exception>
        public ReportDefinitionRepository(IReportTemplateNameRepository nameRepository, IUnitOfWork unitOfWork, ILogger logger)
            : base(unitOfWork, logger)
        {
            if (nameRepository == null)
            {
                // Fails at construction so SaveReportDefinition can rely on the name repository
                // being present.
                throw new ArgumentNullException("nameRepository");
            }

            this.nameRepository = nameRepository;
        }

        /// <summary>
        /// Loads the report definition with the provided report name.
        /// </summary>
        /// <param name="reportNameId">The report name identifier.</param>
        /// <returns>A string with the XML of the report definition.</returns>
        public string LoadReportDefiniton(int reportNameId)
        {
            // Returns null when no definition is stored for the name; if several match, the first
            // one the query yields is returned.
            return (from x in this.All where x.NameId == reportNameId select x.LayoutXml).FirstOrDefault();
        }

        /// <summary>
        /// Saves the report definition.
        /// </summary>
        /// <param name="reportNameId">The report name id.</param>
        /// <param name="layoutXml">The layout XML.</param>
        /// <exception cref="System.ArgumentException">If <paramref name="reportNameId"/> is invalid</exception>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "The layout xml is validated here.")]
        public void SaveReportDefinition(int reportNameId, string layoutXml)
        {
            // Null, empty or whitespace-only layouts are rejected before any lookup.
            if (string.IsNullOrWhiteSpace(layoutXml))
            {
                throw new ArgumentException("layoutXml");
            }

            // The identifier must be a known report name; the whole name dictionary is loaded to
            // check it.
            var existing = this.nameRepository.GetIdsAndNamesDictionary().FirstOrDefault(t => t.Key == reportNameId);
            // FirstOrDefault yields the default pair (key 0, null name) when nothing matches, so a
            // missing key is detected by comparing with that default.
            if (existing.Equals(default(KeyValuePair<int, string>)))
            {
                throw new ArgumentException("reportNameId");
            }

            // Updates the existing definition for this name, or creates one, so each name keeps at
            // most one definition through this method.
            var rd = this.All.FirstOrDefault(x => x.NameId == reportNameId) ?? new ReportDefinition { NameId = reportNameId };
            rd.LayoutXml = layoutXml;
            this.InsertOrUpdate(rd);
        }
    }
}
