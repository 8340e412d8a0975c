/*
 * Answers access-rights questions for one locking plan, using repositories resolved once in the
 * constructor. CompileAccessInfo first caches the plan's entry points, keyed by electronic
 * component id. Under a mechanics license it also caches the matrices, grouped by position. It
 * then hands off to the subclass's DoCompileAccessInfo. GetEntryPoint, IsPhysicallyCompatible and
 * CreateLockingPlanAccessInfo read those caches, so they only work after CompileAccessInfo has
 * filled them. Subclasses supply the raw medium and component permission queries, and the public
 * lookups here add eager loading, entry point pairing and permission source flags to them.
 */
namespace ObroRio.EasyAccess.Common.Services.AccessRights
{
    using System;
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Linq;

    using GalleTec.Utility.Core.Collections;
    using ObroRio.EasyAccess.Common.Services.Security;
    using ObroRio.EasyAccess.Data.DataLayer.Repositories.AccessProfiles;
    using ObroRio.EasyAccess.Data.DataLayer.Repositories.Components;
    using ObroRio.EasyAccess.Data.DataLayer.Repositories.Media;
    using ObroRio.EasyAccess.Data.DataLayer.Repositories.Matrix;
    using ObroRio.EasyAccess.Data.DataLayer.Resolvers;
    using ObroRio.EasyAccess.Data.Model.AccessProfiles;
    using ObroRio.EasyAccess.Data.Model.Components;
    using ObroRio.EasyAccess.Data.Model.Matrix;
    using ObroRio.EasyAccess.Data.Model.Media;

    internal abstract class AccessRightsProviderBase : IAccessRightsProvider
    {
        private const int CardMediumTypeId = 1;

        private readonly ICurrentUserManager currentUserManager;

        private readonly IMatrixRepository matrixRepository;

        /// <summary>
        /// Null until CompileAccessInfo runs, so calling GetEntryPoint earlier throws a
        /// NullReferenceException.
        /// </summary>
        private Dictionary<int, EntryPoint> allEntryPoints;

        /// <summary>
        /// Filled only under a mechanics license; IsPhysicallyCompatible reads it only after
        /// passing the same license check.
        /// </summary>
        private ILookup<int, Matrix> allMatrices;

        protected AccessRightsProviderBase(int lockingPlanId, IRepositoryFactory repositoryFactory, ICurrentUserManager currentUserManager)
        {
            this.currentUserManager = currentUserManager;
            this.LockingPlanId = lockingPlanId;
            this.MediaRepository = repositoryFactory.Resolve<IMediaRepository>();
            this.ComponentsRepository = repositoryFactory.Resolve<IComponentsRepository>();
            this.EntryPointRepository = repositoryFactory.Resolve<EntryPointRepository>();
            this.matrixRepository = repositoryFactory.Resolve<IMatrixRepository>();
            this.AccessProfileRepository = repositoryFactory.Resolve<IAccessProfileRepository>();
        }

        public int LockingPlanId { get; }

        protected IMediaRepository MediaRepository { get; }

        protected IComponentsRepository ComponentsRepository { get; }

        protected EntryPointRepository EntryPointRepository { get; }

        protected IAccessProfileRepository AccessProfileRepository { get; }

        public LockingPlanAccessInfo CompileAccessInfo()
        {
            // Entry points without an electronic component are dropped; ToDictionary throws if two
            // entry points share one electronic component id.
            this.allEntryPoints = this.EntryPointRepository.AllForLockingplanIncluding(this.LockingPlanId, e => e.MechanicalComponent)
                .Where(ep => ep.ElectronicComponentId.HasValue)
                .ToDictionary(ep => ep.ElectronicComponentId.Value);

            if (this.currentUserManager.CurrentLicense.IsMechanics)
            {
                this.allMatrices = this.matrixRepository.AllForLockingplanIncluding(this.LockingPlanId)
                    .ToLookup(m => m.PositionId);
            }

            return this.DoCompileAccessInfo();
        }

        public IEnumerable<int> GetAllowedComponentIdsForAccessProfile(int accessProfileId)
        {
            // Filtering by id inside this plan means an unknown id, or one from another plan,
            // yields an empty list rather than an error.
            return this.AccessProfileRepository.AllForLockingplan(this.LockingPlanId)
                .Where(ap => ap.Id == accessProfileId)
                .SelectMany(ap => ap.AllowedComponents.Select(cmp => cmp.Id))
                .ToList();
        }

        public IEnumerable<StandardUseElectronicMedium> GetAllowedMediaForComponent(int componentId)
        {
            // The includes eager-load related entities so callers can read them after the query;
            // ToList runs the query at once.
            return this.QueryAllowedMediaForComponent(componentId)
                .Include(m => m.Depot)
                .Include(m => m.Person)
                .Include(m => m.MediumManagementStatus)
                .Include(m => m.MediumType)
                .Include(m => m.Designation)
                .ToList();
        }

        protected abstract LockingPlanAccessInfo DoCompileAccessInfo();

        public virtual IEnumerable<int> GetAllowedDoorGroupIdsForAccessProfile(int accessProfileId)
        {
            // The base rejects every call; only subclasses that support door groups override this.
            throw new NotSupportedException($"Not supported in {this.GetType().Name}");
        }

        protected abstract IQueryable<StandardUseElectronicMedium> QueryAllowedMediaForComponent(int componentId);

        protected abstract IList<ElectronicComponent> GetAllowedElectronicComponents(int mediumId);

        public IEnumerable<Tuple<ElectronicComponent, EntryPoint>> GetAllowedElectronicComponentsForMedium(int mediumId)
        {
            var components = this.GetAllowedElectronicComponents(mediumId);
            var allowedComponentIds = components.Select(c => c.Id).ToList();
            // Only entry points of allowed components are loaded, together with three hierarchy
            // levels and both components, so callers can walk them without more queries.
            var entryPoints = this.EntryPointRepository
                .AllForLockingplanIncluding(
                    this.LockingPlanId,
                    ep => ep.Hierarchy.Parent.Parent.Parent,
                    ep => ep.ElectronicComponent,
                    ep => ep.MechanicalComponent)
                .Where(ep => ep.ElectronicComponentId.HasValue && allowedComponentIds.Contains(ep.ElectronicComponentId.Value))
                .ToDictionary(ep => ep.ElectronicComponentId.Value);
            // Components without an entry point are still returned, paired with null, and the
            // subclass's order is kept.
            return components
                .Select(component => Tuple.Create(
                    component,
                    entryPoints.GetValueOrDefault(component.Id)))
                .ToList();
        }

        public IEnumerable<Tuple<ElectronicComponent, EntryPoint, PermissionSource>> GetAllowedElectronicComponentsWithSourceForMedium(int mediumId)
        {
            // Select permissions based on the access profiles assigned to the medium.
            var mediumPermissions = this.AccessProfileRepository.GetAllForLockingPlan(this.LockingPlanId)
                .Where(ap => ap.OwnerTypeId == AccessProfileOwnerType.Medium && ap.AssignedMedia.Any(m => m.Id == mediumId))
                .SelectMany(ap => ap.AllowedComponents)
                .Select(c => c.Id)
                .ToList();
            // Component-owned profiles that also list this medium; an id can appear in both this
            // list and mediumPermissions.
            var componentPermissions = this.AccessProfileRepository.GetAllForLockingPlan(this.LockingPlanId)
                .Where(ap => ap.OwnerTypeId == AccessProfileOwnerType.Component && ap.AssignedMedia.Any(m => m.Id == mediumId))
                .SelectMany(ap => ap.AllowedComponents)
                .Select(c => c.Id)
                .ToList();

            // For example, a component found in both lists gets Medium | Component, and one found
            // in neither stays None but is still returned. The Select is deferred, while both
            // permission lists are already materialized.
            return this.GetAllowedElectronicComponentsForMedium(mediumId)
                .Select(tuple =>
                {
                    var source = PermissionSource.None;

                    if (mediumPermissions.Contains(tuple.Item1.Id))
                    {
                        source |= PermissionSource.Medium;
                    }

                    if (componentPermissions.Contains(tuple.Item1.Id))
                    {
                        source |= PermissionSource.Component;
                    }

                    return Tuple.Create(tuple.Item1, tuple.Item2, source);
                });
        }

        public virtual IEnumerable<AccessProfile> GetAllowedAccessProfilesForElectronicComponent(int componentId)
        {
            // All ElectronicComponents are allowed for all AccessProfiles by default
            return Enumerable.Empty<AccessProfile>();
        }

        protected EntryPoint GetEntryPoint(ElectronicComponent component)
        {
            // A missing key leaves entryPoint null, which callers read as "no entry point".
            this.allEntryPoints.TryGetValue(component.Id, out var entryPoint);
            return entryPoint;
        }

        /// <summary>
        /// Checks run in order and stop at the first decisive one: component model, medium type,
        /// license, entry point, and finally the matrix designation.
        /// </summary>
        protected bool IsPhysicallyCompatible(Medium medium, ElectronicComponent component)
        {
            // Components other than cylinders accept only media whose article is of the Symbio or
            // SymbioLight multi-application type.
            if (component.ModelId != CylinderModel.Cylinder)
            {
                return medium.Article.MultiApplicationId is MultiApplication.Symbio or MultiApplication.SymbioLight;
            }

            // Cylinders accept only media of type 1 (keys).
            if (medium.MediumTypeId != CardMediumTypeId)
            {
                return false;
            }

            // Without a mechanics license no mechanical check is made, so any key of the right
            // type fits a cylinder.
            if (!this.currentUserManager.CurrentLicense.IsMechanics)
            {
                return true;
            }

            var entryPoint = this.GetEntryPoint(component);
            // A cylinder with no entry point, or with no mechanical part, is treated as
            // compatible.
            if (entryPoint?.MechanicalComponent == null)
            {
                return true;
            }

            // A mechanical part without a concept position cannot be matched against the matrix,
            // so the key is rejected.
            if (!entryPoint.MechanicalComponent.ConceptPositionId.HasValue)
            {
                return false;
            }

            // For an unknown position, the lookup returns an empty sequence, which gives false
            // rather than an exception. For example, if position 7 holds matrices for designations
            // 3 and 5, only a medium with designation 5 is accepted.
            return this.allMatrices[entryPoint.MechanicalComponent.ConceptPositionId.Value]
                .Any(m => m.DesignationId == medium.DesignationId);
        }

        protected LockingPlanAccessInfo CreateLockingPlanAccessInfo(List<ElectronicComponent> components, IList<MediumAccessInfo> mediumAccesses)
        {
            // The entry point list runs parallel to components: index i holds the entry point of
            // components[i], or null.
            return new LockingPlanAccessInfo(components, components.ConvertAll<EntryPoint>(this.GetEntryPoint), mediumAccesses);
        }
    }
}
