namespace ObroRio.EasyAccess.Communication.Job.SepCommands
{
    /// <summary>
    /// Asks the programming device for the medium in its field; the answer is a
    /// <see cref="CommandResponses.Sep.SearchMediumResponse"/>.
    /// </summary>
    public class SearchMedium : SepCommand
    {
        /// <param name="searchVisionMedia">Look for Vision media.</param>
        /// <param name="searchFocusProMedia">Look for FocusPro media.</param>
        public SearchMedium(bool searchVisionMedia, bool searchFocusProMedia)
            : base(SepCommandCode.SearchMedium)
        {
            Writer.Write(searchVisionMedia);
            Writer.Write(searchFocusProMedia);
        }
    }
}
