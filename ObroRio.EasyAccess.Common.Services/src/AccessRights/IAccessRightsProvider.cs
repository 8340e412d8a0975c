/*
 * Declares flags that record where an access permission comes from, and an internal contract that
 * answers access queries for one locking plan. Its query methods match those of
 * IAccessRightsManager one for one.
 */
namespace ObroRio.EasyAccess.Common.Services.AccessRights
{
    using System;
    using System.Collections.Generic;

    using ObroRio.EasyAccess.Data.Model.AccessProfiles;
    using ObroRio.EasyAccess.Data.Model.Components;
    using ObroRio.EasyAccess.Data.Model.Media;

    /// <summary>
    /// The values are flags, so both sources can be set at once. Component | Medium gives 3, and a
    /// test such as (source &amp; PermissionSource.Medium) != 0 stays true for it.
    /// </summary>
    [Flags]
    public enum PermissionSource
    {
        None = 0,
        Component = 1,
        Medium = 2
    }

    internal interface IAccessRightsProvider
    {
        #region Properties

        int LockingPlanId { get; }

        #endregion

        LockingPlanAccessInfo CompileAccessInfo();

        IEnumerable<int> GetAllowedComponentIdsForAccessProfile(int accessProfileId);

        IEnumerable<StandardUseElectronicMedium> GetAllowedMediaForComponent(int componentId);

        IEnumerable<int> GetAllowedDoorGroupIdsForAccessProfile(int accessProfileId);

        IEnumerable<Tuple<ElectronicComponent, EntryPoint>> GetAllowedElectronicComponentsForMedium(int mediumId);

        IEnumerable<Tuple<ElectronicComponent, EntryPoint, PermissionSource>> GetAllowedElectronicComponentsWithSourceForMedium(int mediumId);

        IEnumerable<AccessProfile> GetAllowedAccessProfilesForElectronicComponent(int componentId);
    }
}
