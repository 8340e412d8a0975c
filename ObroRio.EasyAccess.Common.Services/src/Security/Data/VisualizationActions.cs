namespace ObroRio.EasyAccess.Common.Services.Security.Data
{
    /// <summary>
    /// Define all Visualization actions.
    /// </summary>
    public static class VisualizationActions
    {
        /// <summary>
        /// Code 14001.
        /// </summary>
        public const int Hierarchy = ActionsBases.VisualizationBase + 1;
    }
}
