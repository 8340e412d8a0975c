namespace ObroRio.EasyAccess.Common.Services
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;

    using ObroRio.EasyAccess.Common.Services.AccessRights;
    using ObroRio.EasyAccess.Common.Services.Manipulators;
    using ObroRio.EasyAccess.Common.Services.Security;
    using ObroRio.EasyAccess.Data.DataLayer.Facades;
    using ObroRio.EasyAccess.Data.DataLayer.Repositories.Media;
    using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
    using ObroRio.EasyAccess.Data.DataLayer.Resolvers;
    using ObroRio.EasyAccess.Data.Model.Media;

    /// <summary>
    /// The foreign media manager.
    /// </summary>
    public class ForeignMediaManager : MediaManager, IForeignMediaManager
    {
        /// <summary>
        /// The logging manager.
        /// </summary>
        private readonly ILoggingManager loggingManager;

        /// <summary>
        /// The lockingplan manager.
        /// </summary>
        private readonly ILockingplanManager lockingplanManager;

        /// <summary>
        /// The foreign media repository.
        /// </summary>
        private readonly IForeignMediaRepository foreignMediaRepository;

        /// <summary>
        /// The order step delimiter.
        /// </summary>
        public const int OrderStepDelimiter = 100;

        /// <summary>
        /// The foreign medium manipulator.
        /// </summary>
        public IEntityManipulator<Medium, int> ForeignMediaManipulator { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ForeignMediaManager"/> class.
        /// </summary>
        /// <param name="repositoryFactory">
        /// The repository factory.
        /// </param>
        /// <param name="userManager">
        /// The user manager.
        /// </param>
        /// <param name="accessRightsManager">
        /// The access rights manager.
        /// </param>
        /// <param name="loggingManager">
        /// The logging manager.
        /// </param>
        /// <param name="lockingplanManager">
        /// The lockingplan manager.
        /// </param>
        public ForeignMediaManager(
            IRepositoryFactory repositoryFactory, 
            ICurrentUserManager userManager, 
            IAccessRightsManager accessRightsManager, 
            ILoggingManager loggingManager, 
            ILockingplanManager lockingplanManager)
            : base(repositoryFactory, userManager, accessRightsManager, loggingManager)
        {
            // Logging is also passed to the base class; this field keeps a separate reference to
            // it for this class.
            this.loggingManager = loggingManager;
            this.lockingplanManager = lockingplanManager;
            this.foreignMediaRepository = repositoryFactory.Resolve<IForeignMediaRepository>();
            this.ForeignMediaManipulator = new ForeignMediaManipulator(this);
        }

        /// <summary>
        /// Validate foreign media.
        /// </summary>
        /// <param name="entity">
        /// The entity.
        /// </param>
        /// <param name="propertyDescriptor">
        /// The property descriptor.
        /// </param>
        /// <returns>
        /// The <see cref="ValidationResult{ForeignMedium}"/>.
        /// </returns>
        public ValidationResult<ForeignMedium> ValidateMediaProperty(
            ForeignMedium entity, 
            Expression<Func<ForeignMedium, object>> propertyDescriptor)
        {
            return this.foreignMediaRepository.ValidateProperty(entity, propertyDescriptor);
        }

        /// <summary>
        /// Validate media.
        /// </summary>
        /// <param name="entity">
        /// The entity.
        /// </param>
        /// <returns>
        /// The <see cref="ValidationResult{ForeignMedium}"/>.
        /// </returns>
        public ValidationResult<ForeignMedium> ValidateMedium(ForeignMedium entity)
        {
            return this.foreignMediaRepository.Validate(entity);
        }

        /// <summary>
        /// Create new foreign medium for editing by user.
        /// </summary>
        /// <returns>The <see cref="ForeignMedium"/>.</returns>
        public ForeignMedium CreateNewForeignMedium()
        {
            // The medium is created through the base media repository, while validation and saving
            // use the foreign media repository.
            var media = this.MediaRepository.CreateNew<ForeignMedium>();
            media.LockingplanId = this.UserManager.GetCurrentLockingplanId();
            // The locking plan is loaded so that the new medium carries both the id and the
            // entity.
            media.Lockingplan = this.lockingplanManager.GetLockingplanById(media.LockingplanId);
            // These article, type and status ids are the fixed defaults for a new foreign medium.
            media.Article = new ManufacturedArticle
                                {
                                    KeyTypeId = null,
                                    MultiApplicationId = 5,
                                    ServiceFunctionId = 1,
                                    ContactTechnologyId = 0
                            };
            media.Designation = new Designation { LockingplanId = media.LockingplanId };
            media.MediumTypeId = 1;
            media.FunctionalStatusId = 2;
            media.MediumManagementStatusId = 1;

            ((ForeignMedium)media).OrderNumber = this.GenerateOrderNumber(media.LockingplanId);

            return media as ForeignMedium;
        }

        /// <summary>
        /// Insert or update media.
        /// </summary>
        /// <param name="entity">The entity to be updated.</param>
        public void InsertOrUpdateForeignMedium(Medium entity)
        {
            // Throws InvalidCastException if the entity is not a ForeignMedium.
            this.foreignMediaRepository.InsertOrUpdate((ForeignMedium)entity);
        }

        /// <summary>
        /// Get all foreign media for the given locking plan.
        /// </summary>
        /// <param name="lockingplanId">
        /// The lockingplan Id.
        /// </param>
        /// <returns>
        /// The <see cref="IEnumerable{ForeignMedium}"/>.
        /// </returns>
        public IEnumerable<ForeignMedium> GetAllForeignMediaFullDetailsForLockingPlan(int lockingplanId)
        {
            var list = this.MediaRepository.GetAllForeignForLockingPlanWithDetails(lockingplanId);
            return list.ToList();
        }

        /// <summary>
        /// Get foreign medium for CurrentLockingPlan.
        /// </summary>
        /// <param name="id">
        /// The foreign medium's Id.
        /// </param>
        /// <returns>
        /// The <see cref="ForeignMedium"/>.
        /// </returns>
        public ForeignMedium GetForeignMediumFullDetails(int id)
        {
            var lockingplanId = this.UserManager.GetCurrentLockingplanId();
            return this.MediaRepository.GetAllForeignForLockingPlanWithDetails(lockingplanId).FirstOrDefault(m => m.Id == id);
        }

        /// <summary>
        /// Update order number for media.
        /// </summary>
        /// <param name="modifiedMedium">The modified media.</param>
        public void UpdateMediumOrder(IEnumerable<Tuple<int, int>> modifiedMedium)
        {
            // Item1 is the current order number and Item2 is the new one. Each step runs its own
            // query against the current locking plan.
            foreach (var modifiedMedia in modifiedMedium)
            {
                // The first medium with a matching order number is taken. If none matches, the
                // next line throws NullReferenceException.
                var updatedMedium = this.MediaRepository
                    .GetAllForeignForLockingPlanWithDetails(this.UserManager.GetCurrentLockingplanId())
                    .FirstOrDefault(m => m.OrderNumber == modifiedMedia.Item1);
                // Only the tracked entity is changed here; nothing in this method saves it.
                updatedMedium.OrderNumber = modifiedMedia.Item2;
            }
        }

        /// <summary>
        /// Generate order number.
        /// </summary>
        /// <param name="lockingplanId">The lockingplan id.</param>
        /// <returns>The <see cref="int"/> value of the order number.</returns>
        private int GenerateOrderNumber(int lockingplanId)
        {
            // Numbers go up in steps of 100, leaving room to insert media in between. For example,
            // with maximum 300 the next number is 400; with no media the first number is 100.
            return this.MediaRepository.GetAllForeignForLockingPlanWithDetails(lockingplanId).DefaultIfEmpty().Max(e => e == null ? 0 : e.OrderNumber)
                   + ForeignMediaManager.OrderStepDelimiter;
        }
    }
}
