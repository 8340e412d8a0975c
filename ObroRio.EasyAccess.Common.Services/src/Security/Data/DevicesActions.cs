namespace ObroRio.EasyAccess.Common.Services.Security.Data
{
    /// <summary>
    /// Define all Devices actions.
    /// </summary>
    public static class DevicesActions
    {
        /// <summary>
        /// Grid print preview
        /// </summary>
        public const int GridPrintPreview = ActionsBases.DevicesActionsBase + 6;

        /// <summary>
        /// Device EditElm constant
        /// </summary>
        public const int ElmEdit = ActionsBases.DevicesActionsBase + 7;
    }
}
