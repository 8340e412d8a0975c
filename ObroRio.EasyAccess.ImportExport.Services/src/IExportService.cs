namespace ObroRio.EasyAccess.ImportExport.Services
{
    using ObroRio.EasyAccess.Common.Core.Notifications;

    /// <summary>
    /// Service for exporting a lockingplan or export people.
    /// </summary>
    public interface IExportService
    {
        /// <summary>
        /// Gets service message.
        /// </summary>
        IMessageBuilder Message { get; }

        /// <summary>
        /// Gets service export result.
        /// </summary>
        string ExportResultInfo { get; }

        /// <summary>
        /// Exports a lockingplan and all referenced object.
        /// </summary>
        /// <param name="filename">Path and filename.</param>
        /// <param name="progressIndicator">Progress indicator.</param>
        /// <param name="lockingPlanExportOperation">State for including personal data in export.</param>
        void ExportLockingplanToFile(string filename, IProgressIndicator progressIndicator, LockingPlanExportOperation lockingPlanExportOperation);

        /// <summary>
        /// Exports all persons to csv file.
        /// </summary>
        /// <param name="fileName">Path and filename.</param>
        /// <param name="progressIndicator">Progress indicator.</param>
        void ExportPeople(string fileName, IProgressIndicator progressIndicator);

        /// <summary>
        /// Exports all mechanicalcomponent to csv file.
        /// </summary>
        /// <param name="fileName">Path and filename.</param>
        /// <param name="progressIndicator">Progress indicator.</param>
        void ExportMechanicalComponents(string fileName, IProgressIndicator progressIndicator);

        /// <summary>
        /// Gets the export was successful.
        /// </summary>
        bool IsSuccessful { get; }

        /// <summary>
        /// Exports all entrypoints to csv file.
        /// </summary>
        /// <param name="fileName">Path and filename.</param>
        /// <param name="progressIndicator">Progress indicator.</param>
        void ExportEntryPoints(string fileName, IProgressIndicator progressIndicator);

        /// <summary>
        ///  Exports all media to csv file.
        /// </summary>
        /// <param name="fileName">Path and filename.</param>
        /// <param name="progressIndicator">Progress indicator.</param>
        void ExportMedia(string fileName, IProgressIndicator progressIndicator);
    }

    /// <summary>
    /// State for lockingplan export with/without personal data.
    /// </summary>
    public enum LockingPlanExportOperation
    {
        /// <summary>
        /// Default value.
        /// </summary>
        NotIncludingPersonalData,

        /// <summary>
        /// State for including personal data in export.
        /// </summary>
        IncludingPersonalData = 2,

        /// <summary>
        /// State for including personal data related to lp in export.
        /// </summary>
        IncludingPersonalDataRelatedToLP,
    }
}
