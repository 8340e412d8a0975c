namespace ObroRio.EasyAccess.Presentation.Media.Messages
{
    /// <summary>
    /// Represents a message for closing the duplicate Medium.
    /// </summary>
    public class MediumDuplicateCloseMessage
    {
        /// <summary>
        /// Duplicate medium close message.
        /// </summary>
        /// <param name="mediumIdsToDuplicateTo">Medium ids duplicated to.</param>
        public MediumDuplicateCloseMessage(int[] mediumIdsToDuplicateTo)
        {
            // The array is stored as passed, so later changes by the sender are visible to
            // receivers.
            MediumIdsToDuplicateTo = mediumIdsToDuplicateTo;
        }

        /// <summary>
        /// Medium ids duplicated to.
        /// </summary>
        public int[] MediumIdsToDuplicateTo { get; private set; }
    }
}
