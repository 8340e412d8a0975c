/*
 * Manages the entry points of a locking plan: it reads them with their hierarchy and components,
 * finds mechanical and electronic components that no entry point uses, assigns order numbers, and
 * passes validation, saving, reverting and deletion to the entry point repository. Most read
 * methods look up the current locking plan id from the user manager on each call. The component
 * repositories are resolved once, in the constructor, with the philosophy that is current at that
 * moment. Reassigning a component clears the old entry point's links in memory and queues a SQL
 * command on the shared unit of work instead of running it here.
 */
namespace ObroRio.EasyAccess.Common.Services
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Core.Philosophy;

    using Data.DataLayer.Facades;
    using Data.DataLayer.Repositories;
    using Data.DataLayer.Repositories.Components;
    using Data.DataLayer.Repositories.Validation;
    using Data.DataLayer.Resolvers;
    using Data.Model;
    using Data.Model.Components;

    using Manipulators;

    using Security;

    public class EntryPointsManager : IEntryPointsManager
    {
        /// <summary>
        /// Gap between generated order numbers: if the highest existing number is 300, the next one
        /// is 400, which leaves 99 free numbers between neighbours.
        /// </summary>
        public const int OrderStepDelimiter = 100;
        private readonly ICurrentUserManager userManager;
        private readonly IMechanicalComponentRepository mechCompRepository;
        private readonly IEntryPointRepository entryPointRepository;
        private readonly IElectronicComponentRepository electrCompRepository;
        private readonly IHierarchyRepository hierarchyRepository;
        private readonly IUnitOfWork unitOfWork;

        public EntryPointsManager(IRepositoryFactory repositoryFactory, ICurrentUserManager userManager, IUnitOfWork unitOfWork)
        {
            this.userManager = userManager;
            this.unitOfWork = unitOfWork;
            // The philosophy is read only once, so both component repositories keep the philosophy
            // from construction time; the entry point and hierarchy repositories are resolved
            // without one.
            Philosophy philosophy = this.userManager
                                        .GetCurrentLockingPlanPhilosophy();
            this.electrCompRepository = repositoryFactory
                       .Resolve<IElectronicComponentRepository>(philosophy);
            this.mechCompRepository = repositoryFactory
                       .Resolve<IMechanicalComponentRepository>(philosophy);
            this.entryPointRepository = repositoryFactory
                       .Resolve<IEntryPointRepository>();
            this.hierarchyRepository = repositoryFactory
                       .Resolve<IHierarchyRepository>();
            // The manipulator receives this manager, so it is created after every repository field
            // has been set.
            this.EntryPointsManipulator = new EntryPointManipulator(this);
        }
        public IEntityManipulator<EntryPoint, int> EntryPointsManipulator { get; private set; }

        public IList<EntryPoint> GetEntryPointsForCurrentLockingPlan()
        {
            int lockingplanId = this.userManager.GetCurrentLockingplanId();
            return this.GetEntryPointsForLockingPlan(lockingplanId);
        }

        public IList<EntryPoint> GetSimpleEntryPointsForCurrentLockingPlan()
        {
            int lockingplanId = this.userManager.GetCurrentLockingplanId();
            // Unlike GetEntryPointsForCurrentLockingPlan, this loads no related entities.
            return this.entryPointRepository.AllForLockingplan(lockingplanId).ToList();
        }

        public IList<EntryPoint> GetEntryPointsForCurrentLockingPlanWitHierarchy()
        {
            int lockingplanId = this.userManager.GetCurrentLockingplanId();
            // Loads each entry point's hierarchy node and three levels of ancestors above it; any
            // parents further up are not included.
            return this.entryPointRepository
                       .AllForLockingplanIncluding(lockingplanId,
                                                   ep => ep.Hierarchy.Parent.Parent.Parent)
                       .ToList();
        }

        public IList<Hierarchy> GetHierarchyTree(int lockingPlanId)
        {
            // Each hierarchy node comes with at most three ancestors, the same depth the entry
            // point queries use.
            return this.hierarchyRepository
                       .AllForLockingplanIncluding(lockingPlanId,
                                                   h => h.Parent.Parent.Parent)
                       .ToList();
        }

        public IList<Hierarchy> GetHierarchyTreeForCurrentLockingPlan()
        {
            int lockingplanId = this.userManager.GetCurrentLockingplanId();
            return this.GetHierarchyTree(lockingplanId);
        }

        public IList<EntryPoint> GetEntryPointsForLockingPlan(int lockingplanId)
        {
            // Eager-loads the four-level hierarchy chain, the electronic component, the mechanical
            // component with its concept position, and the locking plan, then runs the query with
            // ToList.
            return this.entryPointRepository
                       .AllForLockingplanIncluding(lockingplanId,
                                                   p => p.Hierarchy.Parent.Parent.Parent,
                                                   p => p.ElectronicComponent,
                                                   p => p.MechanicalComponent.ConceptPosition,
                                                   p => p.Lockingplan)
                       .ToList();
        }
        public EntryPointPhoto LoadPhoto(int entryPointId)
        {
            // The photo is looked up by id alone, with no filter on the current locking plan.
            return this.entryPointRepository.GetPhoto(entryPointId);
        }

        /// <summary>
        /// Get mechanical components which are not assigned to an entry point
        /// </summary>
        /// <returns><see cref="MechanicalComponent"/> objects not assigned to an entry point</returns>
        public IList<MechanicalComponent> GetAllNotAssignedMechanicalComponets()
        {
            int lockingplanId = this.userManager.GetCurrentLockingplanId();

            // Both queries stay deferred, and nothing runs until ToList below, so the entry point
            // query is composed into the component query as a subquery.
            IQueryable<MechanicalComponent> allMechanicalComponentsForLockingplan =
                this.mechCompRepository
                    .AllForLockingplanIncluding(lockingplanId, m => m.Status, m=>m.ConceptPosition);

            // to get all mechanical component which is not part of an entry point
            IQueryable<EntryPoint> entryPointWithMechQuery =
               this.entryPointRepository.AllForLockingplanIncluding(lockingplanId)
               .Where(e => e.MechanicalComponentId != null);

            // A component is kept when no entry point of the same locking plan refers to its id,
            // so a component linked only from another plan's entry point still counts as not
            // assigned.
            IList<MechanicalComponent> notAssignedMechanicalComponets =
                allMechanicalComponentsForLockingplan.Where(
                    m => !entryPointWithMechQuery
                             .Any(ep => ep.MechanicalComponentId == m.Id)).ToList();

            return notAssignedMechanicalComponets;
        }

        /// <summary>
        /// Get electronic components which are not assigned to an entry point
        /// </summary>
        public IList<ElectronicComponent> GetAllNotAssignedElectronicComponents()
        {
            int lockingplanId = this.userManager.GetCurrentLockingplanId();

            IQueryable<EntryPoint> entryPointWithElectronicQuery =
               this.entryPointRepository.AllForLockingplanIncluding(lockingplanId)
               .Where(e => e.ElectronicComponentId != null);

            // Same rule as for mechanical components, but no related entities such as status or
            // concept position are loaded here.
            return this.electrCompRepository.AllForLockingplan(lockingplanId)
                       .Where(ec => !entryPointWithElectronicQuery.Any(ep => ep.ElectronicComponentId == ec.Id))
                       .ToList();
        }

        /// <summary>
        /// Updates order numbers for given entryPoints
        /// </summary>
        /// <param name="changedOrderEntryPoints">Changed entry points</param>
        public void UpdateEntryPointOrderNumbers(List<Tuple<int, int>> changedOrderEntryPoints)
        {
            // Item1 is the entry point id and Item2 its new order number; this only changes the
            // found entities and does not save them.
            foreach (Tuple<int, int> entryPoint in changedOrderEntryPoints)
            {
                EntryPoint entryPointToChange = this.entryPointRepository.Find(entryPoint.Item1);
                entryPointToChange.OrderNumber = entryPoint.Item2;
            }
        }

        public void TreatOrderNumbers(EntryPoint entity)
        {
            // Zero means no order number yet; the new value is the plan's highest number plus 100,
            // so on an empty plan 0 becomes 100.
            if (entity.OrderNumber == 0)
            {
                entity.OrderNumber = this.GenerateOrderNumber(entity.LockingplanId);
            }
        }

        /// <summary>
        /// Load <see cref="EntryPoint"/> object and its properties fully
        /// </summary>
        /// <param name="id">Id of the entity <see cref="EntryPoint"/></param>
        /// <returns><see cref="EntryPoint"/> object </returns>
        public EntryPoint GetEntryPointWithDetails(int id)
        {
            int lockingplanId = this.userManager.GetCurrentLockingplanId();

            // Filtering by the current locking plan means an id from another plan returns null,
            // the same as an unknown id.
            return this.entryPointRepository.AllForLockingplanIncluding(lockingplanId,
                                                                        ep => ep.Hierarchy.Parent.Parent.Parent,
                                                                        ep => ep.ElectronicComponent,
                                                                        ep => ep.MechanicalComponent,
                                                                        ep => ep.MechanicalComponent.ConceptPosition,
                                                                        ep => ep.MechanicalComponent.Status,
                                                                        ep => ep.Lockingplan)
                       .FirstOrDefault(entryPoint => entryPoint.Id == id);
        }


        public void ReloadEntryPoint(EntryPoint entity)
        {
            this.entryPointRepository.Reload(entity);
        }

        /// <summary>
        /// Removes all contacts over assigned electronic component
        /// </summary>
        /// <param name="electronicComponent"><see cref="ElectronicComponent"/> object to remove all assigned entry points</param>
        /// <param name="currentEntryPoint"><see cref="EntryPoint"/> object which is assigned to this electronic component at the moment</param>
        /// <param name="newEntryPoint"><see cref="EntryPoint"/> object which will be assigned to electronic component</param>
        /// <param name="assignedEntryPointId">If not null - set an assignment to electronic component by assigning <see cref="EntryPoint"/> object with this id</param>
        public void SetEntryPointElectronicComponentsRelation(EntryPoint currentEntryPoint, EntryPoint newEntryPoint, int? assignedEntryPointId, ElectronicComponent electronicComponent)
        {
            // Both the navigation property and the foreign key are cleared, so the entity in
            // memory no longer points at the component whichever of the two is used.
            if (currentEntryPoint != null)
            {
                currentEntryPoint.ElectronicComponent = null;
                currentEntryPoint.ElectronicComponentId = null;
            }

            // Without an assigned id only the old link is cleared; otherwise the repository builds
            // a SQL command from the new entry point, the id and the component, and the unit of
            // work holds it to run later.
            if (assignedEntryPointId != null)
            {
                var sqlCommand = this.entryPointRepository.CreateEntryPointElectronicComponentsRelationSqlCommand(newEntryPoint,
                                                                                      assignedEntryPointId,
                                                                                      electronicComponent);
                this.unitOfWork.AddSqlCommand(sqlCommand);
            }
        }

        /// <summary>
        /// Removes all contacts over assigned mechcanical component
        /// </summary>
        /// <param name="mechanicalComponent"><see cref="MechanicalComponent"/> object to remove all assigned entry points</param>
        /// <param name="currentEntryPoint"><see cref="EntryPoint"/> object which is assigned to this mechanical component at the moment</param>
        /// <param name="newEntryPoint"><see cref="EntryPoint"/> object which will be assigned to mechanical component</param>
        /// <param name="assignedEntryPointId">If not null - set an assignment to mechanical component by assigning <see cref="EntryPoint"/> object with this id</param>
        public void SetEntryPointMechanicalComponentsRelation(EntryPoint currentEntryPoint, EntryPoint newEntryPoint, int? assignedEntryPointId, MechanicalComponent mechanicalComponent)
        {
            // Same steps as the electronic version, applied to the mechanical component link.
            if (currentEntryPoint != null)
            {
                currentEntryPoint.MechanicalComponent = null;
                currentEntryPoint.MechanicalComponentId = null;
            }

            if (assignedEntryPointId != null)
            {
                var sqlCommand = this.entryPointRepository.CreateEntryPointMechanicalComponentsRelationSqlCommand(newEntryPoint,
                                                                                      assignedEntryPointId,
                                                                                      mechanicalComponent);
                this.unitOfWork.AddSqlCommand(sqlCommand);
            }
        }

        private int GenerateOrderNumber(int lockingplanId)
        {
            // DefaultIfEmpty gives a single null for a plan with no entry points, so Max returns 0
            // instead of failing on an empty sequence; empty gives 100, and existing 100 and 250
            // give 350.
            return this.entryPointRepository
                    .AllForLockingplan(lockingplanId)
                             .DefaultIfEmpty()
                             .Max(e => e == null ? 0 : e.OrderNumber) 
                             + OrderStepDelimiter;
        }

        public EntryPoint CreateNewEntryPoint()
        {
            EntryPoint entryPoint = this.entryPointRepository.CreateNew();
            entryPoint.LockingplanId = this.userManager.GetCurrentLockingplanId();
            // Because the order number is set at creation, TreatOrderNumbers only changes entities
            // whose number is still 0.
            entryPoint.OrderNumber = this.GenerateOrderNumber(entryPoint.LockingplanId);
            return entryPoint;
        }

        public void InsertOrUpdateEntryPoint(EntryPoint entity)
        {
            this.entryPointRepository.InsertOrUpdate(entity);
        }

        public ValidationResult<EntryPoint> ValidatePropertyOnEntryPoint(EntryPoint entity, System.Linq.Expressions.Expression<Func<EntryPoint, object>> propertyDescriptor)
        {
            return this.entryPointRepository.ValidateProperty(entity, propertyDescriptor);
        }

        public ValidationResult<EntryPoint> ValidateEntryPoint(EntryPoint entity)
        {
            return this.entryPointRepository.Validate(entity);
        }

        public void RevertChangesOnEntryPoint(EntryPoint entity)
        {
            // A loaded photo is reverted as its own entity before the entry point; when the photo
            // is null, only the entry point is reverted.
            if(entity.Photo != null)
            {
               this.entryPointRepository.RevertChanges(entity.Photo);
            }
          
            this.entryPointRepository.RevertChanges(entity);
        }

        public ValidationResult<EntryPoint> CanDeleteEntryPoint(EntryPoint entity)
        {
            return this.entryPointRepository.CanDelete(entity);
        }

        public void DeleteEntryPoint(int id)
        {
            this.entryPointRepository.Delete(id);
        }

        public void LoadPhotoForEntryPoint(EntryPoint entryPoint)
        {
            // The repository is queried only for an entry point that has been saved (positive id)
            // and has no photo loaded.
            if (entryPoint.Id > 0 && entryPoint.Photo == null)
            {
                EntryPointPhoto photo = this.entryPointRepository.GetPhoto(entryPoint.Id);

                //if the entry point or it`s photo meanwhile have been removed
                if (entryPoint.Photo == null && photo != null)
                {
                    entryPoint.Photo = photo;
                }
            }
        }
    }
}
