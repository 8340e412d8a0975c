namespace ObroRio.EasyAccess.Presentation.Common.Visualization
{
    /// <summary>
    /// Unique identifying keys for all image drawing tools step 
    /// </summary>
    public enum VisualizationMode
    {

    /// <summary>
    /// Editing Mode
    /// </summary>
        EditMode,
        /// <summary>
        /// View only, with no editing.
        /// </summary>
        ReadMode
    }

}
