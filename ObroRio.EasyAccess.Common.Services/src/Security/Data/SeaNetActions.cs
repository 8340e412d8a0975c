/*
 * Defines SeaNet action ids as ActionsBases.SeaNetActionsBase plus offsets 1 to 6, so
 * VntSynchronization is 13001 and GridPrintPreview is 13006.
 */
namespace ObroRio.EasyAccess.Common.Services.Security.Data
{
    /// <summary>
    /// Define all SeaNet actions.
    /// </summary>
    public static class SeaNetActions
    {
        public const int VntSynchronization = ActionsBases.SeaNetActionsBase + 1;

        public const int UiuSynchronization = ActionsBases.SeaNetActionsBase + 2;

        public const int SynchronizationInterval = ActionsBases.SeaNetActionsBase + 3;

        public const int VntEdit = ActionsBases.SeaNetActionsBase + 4;

        public const int UiuEdit = ActionsBases.SeaNetActionsBase + 5;

        /// <summary>
        /// DevicesActions.GridPrintPreview also uses offset 6 but gives 16006.
        /// </summary>
        public const int GridPrintPreview = ActionsBases.SeaNetActionsBase + 6;
    }
}
