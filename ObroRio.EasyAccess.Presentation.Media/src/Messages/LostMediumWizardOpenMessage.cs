namespace ObroRio.EasyAccess.Presentation.Media.Messages
{
    /// <summary>
    /// Represents the Lost Medium wizard open message.
    /// </summary>
    public class LostMediumWizardOpenMessage
    {
        /// <summary>
        /// The medium id
        /// </summary>
        public int MediumId { get; private set; }

        /// <summary>
        /// Constructor for the Lost Medium wizard open message.
        /// </summary>
        /// <param name="mediumId">The medium id.</param>
        public LostMediumWizardOpenMessage(int mediumId)
        {
            // Id of the medium to deny; the detail controller passes it to LoadData.
            MediumId = mediumId;
        }
    }
}
