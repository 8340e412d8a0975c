/*
 * Lists the kinds of electronic component modification, from dates and logging settings to allowed
 * media, denied media and door group changes.
 */
namespace ObroRio.EasyAccess.Data.WriteStore.Modifications.Components
{
  public enum ElectronicComponentModificationType
  {
    /// <summary>
    /// Members have implicit values starting at zero in declaration order, so inserting one shifts
    /// every later value.
    /// </summary>
    EntryPoint,
    StartDate,
    StartDateActive,
    EndDate,
    EndDateActive,
    Calendar,
    FreepassMode,
    TimeProfile,
    TransactionLimit,
    BatteryStatus,
    BatteryStatusDate,
    OperationModeLed,
    LogBatteryStatus,
    LogBatteryStatusCount,
    LogTransactions,
    LogTransactionsCount,
    AllowAccessOnError,
    AddAllowedMedia,
    RemoveAllowedMedia,
    WriteTransactionOnMedium,
    WriteEnabledScToMedia,
    VisualSignaling,
    SoundSignaling,
    BatteryOffStatus,
    ValidationMode,
    AddDoorGroup,
    RemoveDoorGroup,
    AddDeniedMedia,
    RemoveDeniedMedia
  }
}
