/*
 * Lists the kinds of medium modification, covering dates, rewrite flags, allowed and denied
 * components, access profiles, and depot and person assignments.
 */
namespace ObroRio.EasyAccess.Data.WriteStore.Modifications.Media
{
  public enum MediumModificationType
  {
    /// <summary>
    /// Values are implicit and run from zero in declaration order, so inserting a member anywhere
    /// but the end shifts later values.
    /// </summary>
    AutoUpdateDateActive,
    CollectBatteryStatus,
    CollectEvents,
    CommunicationFunction,
    StartDate,
    StartDateActive,
    EndDate,
    EndDateActive,
    AutoUpdateDistance,
    FullRewrite,
    MediumTimeProfile,
    AddAllowedComponents,
    RemoveAllowedComponents,
    AddDeniedComponents,
    RemoveDeniedComponents,
    AddAccessProfiles,
    RemoveAccessProfiles,
    FullRewriteBlocking,
    DisableJobNumberReset,
    ManagementStatus,
    CurrentDepot,
    OldDepot,
    DepotPlace,
    OldDepotPlace,
    CurrentPerson,
    OldPerson,
  }
}
