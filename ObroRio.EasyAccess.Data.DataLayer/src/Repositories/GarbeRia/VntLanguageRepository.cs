namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.GarbeRia
{
    using Data.Model.GarbeRia;
    using Utility.Logging;

    /// <summary>
    /// Represents the repository for languages supported by <see cref="VntDevice"/>.
    /// </summary>
    public class VntLanguageRepository : LocalizationKeyCodeTableRepository<VntLanguage>, IVntLanguageRepository
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="VntLanguageRepository"/> class.
        /// </summary>
        /// <param name="unitOfWork">The unit of work of the data source which operations are performed on.</param>
        /// <param name="logger">The logger</param>
        public VntLanguageRepository(IUnitOfWork unitOfWork, ILogger logger)
            : base(unitOfWork, logger)
        {
        }
    }
}
