/*
 * Extends the medium entity change generator with changes for media allowed on components. The
 * constructor registers DummyEntityChangeCreator for the Component_AllowedMedia and
 * AccessProfile_MediumTimeProfile change types in the inherited creator table. The override keeps
 * the base changes first and appends the changes built by GenerateElectronicComponentChanges,
 * which pairs each matching medium modification with its package's entity id. It then resolves
 * component ids to access profile ids and hands both to
 * StandardComponentAllowedMediaEntityChangeCreator.
 */
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Media;
using ObroRio.EasyAccess.Data.Model.AccessProfiles;
using ObroRio.EasyAccess.Data.Model.Jobs;
using ObroRio.EasyAccess.Data.Model.Jobs.Helpers;
using ObroRio.EasyAccess.Data.WriteStore.Media.Mappers;
using ObroRio.EasyAccess.Data.WriteStore.Modifications;
using ObroRio.EasyAccess.Data.WriteStore.Modifications.Media;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObroRio.EasyAccess.Data.WriteStore.EntityChangeGenerators.Media
{
    public class StandardMediumEntityChangeGenerator : MediumEntityChangeGenerator, IStandardMediumEntityChangeGenerator
    {
        public StandardMediumEntityChangeGenerator() : base()
        {
            EntityChangeCreators.Add(ChangeType.Component_AllowedMedia, new DummyEntityChangeCreator());
            EntityChangeCreators.Add(ChangeType.AccessProfile_MediumTimeProfile, new DummyEntityChangeCreator());
        }

        protected override IEnumerable<EntityChange> CreateExtendedEntityChanges(
            IMassEditUnitOfWork unitOfWork, 
            IEntityModificationsPackage[] modificationPackages, 
            IMediumModificationToChangeTypeMapper modificationChangeMapper, 
            Dictionary<int, MediumChangeGroupIdCache> changeGroupIdCache,
            int lockingPlanId, 
            string loginName, 
            DateTime timeStamp)
        {
            // ToList materializes the base sequence so the component changes can be appended after
            // it.
            var res = base.CreateExtendedEntityChanges(unitOfWork, modificationPackages, modificationChangeMapper, changeGroupIdCache, lockingPlanId, loginName, timeStamp).ToList();
            var electronicComponentChanges = GenerateElectronicComponentChanges(unitOfWork, modificationPackages, modificationChangeMapper, lockingPlanId, loginName, timeStamp);
            res.AddRange(electronicComponentChanges);
            return res;
        }

        private IEnumerable<EntityChange> GenerateElectronicComponentChanges(
            IMassEditUnitOfWork unitOfWork, 
            IEntityModificationsPackage[] modificationPackages, 
            IMediumModificationToChangeTypeMapper modificationChangeMapper, 
            int lockingPlanId, 
            string loginName,
            DateTime timeStamp)
        {
            var res = new List<EntityChange>();
        
            // Each result pairs the package's EntityId with one MediumModification whose type maps
            // to Component_AllowedMedia; for example, packages with two and one such modifications
            // yield three tuples.
            var mods = modificationPackages.SelectMany(p => 
                p
                    .Changes
                    .OfType<MediumModification>()
                    .Where(m => modificationChangeMapper
                        .MapToChangeType(m.ModificationType) == ChangeType.Component_AllowedMedia)
                    .Select(m => new Tuple<int, MediumModification>(p.EntityId, m))).ToArray();

            // Returning early skips the access profile query when nothing maps to
            // Component_AllowedMedia.
            if (!mods.Any()) { return res.ToArray(); }

            // Builds a lookup from component id to access profile id, limited to component-owned
            // profiles in this locking plan; it uses the first allowed component of each profile.
            // Two profiles with the same component id make ToDictionary throw.
            var componentAccessProfiles = unitOfWork.Context.AccessProfiles
                .Where(ap => ap.LockingplanId == lockingPlanId && ap.OwnerTypeId == AccessProfileOwnerType.Component)
                .Select(ap => new {
                    ap.Id,
                    ComponentId = ap.AllowedComponents.FirstOrDefault().Id
                }).ToDictionary(x => x.ComponentId, x => x.Id);
            
            var entityChangeCreator = new StandardComponentAllowedMediaEntityChangeCreator();
            // Each tuple's entity id and modification go to the creator, together with the lookup
            // and the change type, which is mapped again from the modification type.
            res.AddRange(mods
                .SelectMany(m => entityChangeCreator.CreateEntityChanges(m.Item1, m.Item2, componentAccessProfiles, modificationChangeMapper.MapToChangeType(m.Item2.ModificationType), lockingPlanId, loginName, timeStamp)));
            return res;
        }
    }
}
