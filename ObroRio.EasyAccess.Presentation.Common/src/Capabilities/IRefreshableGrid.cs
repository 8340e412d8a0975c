namespace ObroRio.EasyAccess.Presentation.Common.Capabilities
{
    /// <summary>
    /// A grid that reloads its rows, focusing the row of the given id when one is given.
    /// </summary>
    public interface IRefreshableGrid
    {
        void RefreshAsync(int? idToFocus = null);
    }
}
