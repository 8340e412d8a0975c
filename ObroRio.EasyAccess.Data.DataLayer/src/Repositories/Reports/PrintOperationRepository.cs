namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Reports
{
    using Data.Model.Reports;
    using Utility.Logging;

    /// <summary>
    /// Represents the repository for print operations.
    /// </summary>
    public class PrintOperationRepository : LocalizationKeyCodeTableRepository<PrintOperation>, IPrintOperation
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PrintOperationRepository"/> class.
        /// </summary>
        /// <param name="unitOfWork">The unit of work of the data source which operations are performed on.</param>
        /// <param name="logger">The logger</param>
        public PrintOperationRepository(IUnitOfWork unitOfWork, ILogger logger)
            : base(unitOfWork, logger)
        {
        }
    }
}
