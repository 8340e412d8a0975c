namespace ObroRio.EasyAccess.Presentation.MediaBlockWizard
{
    /// <summary>The media block wizard view names.</summary>
    public class MediaBlockWizardViewNames
    {
        /// <summary>
        /// These strings are both the registration keys and the step names; changing one here
        /// changes both.
        /// </summary>
        public const string MediaSelectionView = "MediaSelection";
        public const string BlockedMediaSummaryView = "BlockedMediaSummary";
    }
}
