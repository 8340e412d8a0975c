/*
 * Answers access-right queries for the current user's locking plan by handing each call to a
 * provider resolved from the Autofac scope. Every public method first builds a fresh provider,
 * then passes its arguments through unchanged and returns the provider's result as is. The
 * provider is keyed by the current plan's philosophy and receives the current plan id. Nothing is
 * cached between calls, so a change of the current plan applies to the next query.
 */
using System;
using System.Collections.Generic;
using Autofac;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.Model.AccessProfiles;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Media;

namespace ObroRio.EasyAccess.Common.Services.AccessRights
{
    internal class AccessRightsManager : IAccessRightsManager
    {
        private readonly ICurrentUserManager currentUserManager;
        /// <summary>
        /// Used to resolve providers on each call, so each provider's lifetime follows its
        /// registration in this scope.
        /// </summary>
        private readonly ILifetimeScope scope;

        public AccessRightsManager(
            ICurrentUserManager currentUserManager,
            ILifetimeScope scope)
        {
            this.currentUserManager = currentUserManager;
            this.scope = scope;
        }

        public LockingPlanAccessInfo GetAccessInfoForCurrentLockingPlan()
        {
            IAccessRightsProvider provider = CreateAccessRightsProvider();
            
            return provider.CompileAccessInfo();
        }

        public IEnumerable<int> GetAllowedComponentIdsForAccessProfile(int accessProfileId)
        {
            IAccessRightsProvider provider = CreateAccessRightsProvider();

            return provider.GetAllowedComponentIdsForAccessProfile(accessProfileId);
        }

        public IEnumerable<StandardUseElectronicMedium> GetAllowedMediaForComponent(int componentId)
        {
            IAccessRightsProvider provider = CreateAccessRightsProvider();

            return provider.GetAllowedMediaForComponent(componentId);
        }

        public IEnumerable<int> GetAllowedDoorGroupIdsForAccessProfile(int accessProfileId)
        {
            IAccessRightsProvider provider = CreateAccessRightsProvider();

            return provider.GetAllowedDoorGroupIdsForAccessProfile(accessProfileId);
        }

        public IEnumerable<Tuple<ElectronicComponent, EntryPoint>> GetAllowedElectronicComponentsForMedium(int mediumId)
        {
            IAccessRightsProvider provider = CreateAccessRightsProvider();

            return provider.GetAllowedElectronicComponentsForMedium(mediumId);
        }

        /// <summary>
        /// Same lookup as the previous method, but each tuple also carries the source of the
        /// permission.
        /// </summary>
        public IEnumerable<Tuple<ElectronicComponent, EntryPoint, PermissionSource>>
            GetAllowedElectronicComponentsWithSourceForMedium(int mediumId)
        {
            var provider = CreateAccessRightsProvider();

            return provider.GetAllowedElectronicComponentsWithSourceForMedium(mediumId);
        }

        public IEnumerable<AccessProfile> GetAllowedAccessProfilesForElectronicComponent(int componentId)
        {
            IAccessRightsProvider provider = CreateAccessRightsProvider();

            return provider.GetAllowedAccessProfilesForElectronicComponent(componentId);
        }

        /// <summary>
        /// The philosophy value picks the keyed provider registration, and the plan id reaches the
        /// provider's constructor as a parameter matched by its type. If nothing is registered
        /// under that key, Autofac throws while resolving.
        /// </summary>
        private IAccessRightsProvider CreateAccessRightsProvider()
        {
            return
                scope.ResolveKeyed<IAccessRightsProvider>(
                    currentUserManager.GetCurrentLockingPlanPhilosophy(),
                    TypedParameter.From(currentUserManager.GetCurrentLockingplanId()));
        }
    }
}
