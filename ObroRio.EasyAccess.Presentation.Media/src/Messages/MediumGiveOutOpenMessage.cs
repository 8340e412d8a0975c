namespace ObroRio.EasyAccess.Presentation.Media.Messages
{
    /// <summary>
    /// Message for opening give-out media wizard in the system.
    /// </summary>
    public class MediumGiveOutOpenMessage
    {
        /// <summary>
        /// Media wizard open message.
        /// </summary>
        /// <param name="mediumIdToGiveOut">TheMedium id.</param>
        public MediumGiveOutOpenMessage(int mediumIdToGiveOut)
        {
            // Id of the medium the give-out wizard should open for.
            MediumIdToGiveOut = mediumIdToGiveOut;
        }

        /// <summary>
        /// Medium id.
        /// </summary>
        public int MediumIdToGiveOut { get; private set; }
    }
}
