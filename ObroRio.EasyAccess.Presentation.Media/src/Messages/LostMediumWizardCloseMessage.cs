namespace ObroRio.EasyAccess.Presentation.Media.Messages
{
    /// <summary>
    /// Represents a message for closing LostMedium.
    /// </summary>
    public class LostMediumWizardCloseMessage
    {
        /// <summary>
        /// The medium id
        /// </summary>
        public int MediumId { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="LostMediumWizardCloseMessage" /> class.
        /// </summary>
        /// <param name="mediumId">The medium id.</param>
        public LostMediumWizardCloseMessage(int mediumId)
        {
            // MediumId identifies the medium the lost medium wizard was working on when it closed.
            MediumId = mediumId;
        }
    }
}
