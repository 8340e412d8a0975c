/*
 * Extends the mass edit row contract with allowed media, the operation LED, battery and
 * transaction logging with their counts, access on error and writing transactions to the medium.
 * Media ids are allowed or disallowed in batches.
 */
namespace ObroRio.EasyAccess.Presentation.Components.MassEdit.ViewModels.Common
{
    public interface IStandardAndFocusComponentItemViewModel : IElectronicComponentItemViewModel
    {
        int[] AllowedMedia { get; }
        bool OperationModeLed { get; set; }
        bool LogBatteryStatus { get; set; }
        int LogBatteryStatusCount { get; set; }
        bool LogTransactions { get; set; }
        int LogTransactionsCount { get; set; }
        bool AllowAccessOnError { get; set; }
        bool WriteTransactionOnMedium { get; set; }
        int? UiuDeviceId { get; }
        void SetMediaToAllow(int[] mediaIds);
        void SetMediaToDisallow(int[] mediaIds);
    }
}
