namespace ObroRio.EasyAccess.Presentation.Media.Messages
{
    /// <summary>
    /// Message for opening duplicate media wizard in the system.
    /// </summary>
    public class MediumDuplicateOpenMessage
    {
        /// <summary>
        /// Media wizard open message.
        /// </summary>
        /// <param name="mediumIdToDuplicate">The medium id to duplicate.</param>
        public MediumDuplicateOpenMessage(int mediumIdToDuplicate)
        {
            // Id of the medium the duplicate wizard should copy.
            MediumIdToDuplicate = mediumIdToDuplicate;
        }

        /// <summary>
        /// Medium id to give duplicate.
        /// </summary>
        public int MediumIdToDuplicate { get; private set; }
    }
}
