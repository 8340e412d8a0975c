using ObroRio.EasyAccess.Data.Model.GarbeRia;

using Utility.Logging;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.GarbeRia
{
    /// <summary>
    /// The default repository for SeaNet functional states.
    /// </summary>    
    public class SeaNetFunctionalStatusRepository : LocalizationKeyCodeTableRepository<SeaNetFunctionalStatus>, ISeaNetFunctionalStatusRepository
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new SeaNetFunctionalStatusRepository.
        /// </summary>
        /// <param name="unitOfWork">
        /// The unit Of Work.
        /// </param>
        /// <param name="logger">
        /// The logger.
        /// </param>
        public SeaNetFunctionalStatusRepository(IUnitOfWork unitOfWork, ILogger logger)
            : base(unitOfWork, logger)
        {
        }

        #endregion

    }
}
