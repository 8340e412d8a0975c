namespace ObroRio.EasyAccess.ImportExport.Services
{
    using ObroRio.EasyAccess.Common.Core.Notifications;
    using ObroRio.EasyAccess.Data.Model.LockingPlans;
    using ObroRio.EasyAccess.ImportExport.Common;

    /// <summary>
    /// Handles necessary steps for importing original telesafe lockingplans.
    /// </summary>
    public interface IImportService
    {
        /// <summary>
        /// Gets service message.
        /// </summary>
        IMessageBuilder Message { get; }

        /// <summary>
        /// Gets info for import of people.
        /// </summary>
        string PeopleImportInfo { get; }

        /// <summary>
        /// Gets status of the import service.
        /// </summary>
        ImportStatus LockingPlanImportStatus { get; }

        /// <summary>
        /// Gets hint if the process imports data from other systems.
        /// </summary>
        bool RequiresFullJob { get; }

        /// <summary>
        /// Imports from csv a list of people and stores them in the database.
        /// </summary>
        /// <param name="fileName">File path.</param>
        /// <param name="progressIndicator">Progress indicator.</param>
        void ImportPeopleFromCsvFile(string fileName, IProgressIndicator progressIndicator);

        /// <summary>
        /// Import and save to database xml file with lockingplan.
        /// </summary>
        /// <param name="fileName">FileName.</param>
        /// <param name="progressIndicator">Progress indicator component.</param>
        /// <returns>Imported lockingplan.</returns>
        Lockingplan ImportLockingPlanFromFile(string fileName, IProgressIndicator progressIndicator);

        /// <summary>
        /// Assign existing MechanicalComponents to specific lockingplan.
        /// </summary>
        /// <param name="fileName">FileName.</param>
        /// <param name="lockingPlanId">Imported lockingplan id.</param>
        /// <param name="progressIndicator">Progress indicator component.</param>
        void ImportMechanicalComponentFromCsvFile(string fileName, int lockingPlanId, IProgressIndicator progressIndicator);

        /// <summary>
        /// Assign existing Entry points/Structure to specific lockingplan.
        /// </summary>
        /// <param name="fileName">FileName.</param>
        /// <param name="lockingPlanId">Imported lockingplan id.</param>
        /// <param name="progressIndicator">Progress indicator component.</param>
        void ImportEntryPointFromCsvFile(string fileName, int lockingPlanId, IProgressIndicator progressIndicator);

        /// <summary>
        /// Assign existing Media to specific lockingplan.
        /// </summary>
        /// <param name="fileName">FileName.</param>
        /// <param name="lockingPlanId">Imported lockingplan id.</param>
        /// <param name="progressIndicator">Progress indicator component.</param>
        void ImportMediaFromCsvFile(string fileName, int lockingPlanId, IProgressIndicator progressIndicator);
    }
}
