/*
 * Stores the entry points of a locking plan and guards their links to mechanical and electronic
 * components. An entry point with either link set cannot be deleted: CanDelete reports this as
 * validation errors and Delete throws. Validation also requires order numbers to be unique within
 * the locking plan. The two Create...SqlCommand methods only build UPDATE commands that set a
 * component link under a timestamp check; the caller runs them and reads the returned timestamp.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using ObroRio.EasyAccess.Data.DataLayer.Extensions;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Media;
using Utility.Logging;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Components
{
    public class EntryPointRepository : RepositoryForLockingplan<EntryPoint, int>, IEntryPointRepository
    {
        public EntryPointRepository(IUnitOfWork unitOfWork, ILogger logger) : base(unitOfWork, logger)
        {
        }

        public override EntryPoint CreateNew()
        {
            var dataSet = base.CreateNew();
            // Each new entry point gets an empty photo object, so code working on a freshly
            // created entry point finds a Photo rather than null.
            dataSet.Photo = new EntryPointPhoto();
            return dataSet;
        }

        public override ValidationResult<EntryPoint> CanDelete(EntryPoint entity)
        {
            var returnValue = base.CanDelete(entity);

            // The two component checks are independent. An entry point linked to both components
            // gets two errors, added to whatever the base check already returned.
            if (entity.ElectronicComponentId != null)
            {
                returnValue.EntityValidationErrors.Add(ErrorMessages.EntryPointContainsElectronicComponent);
            }

            if (entity.MechanicalComponentId != null)
            {
                returnValue.EntityValidationErrors.Add(ErrorMessages.EntryPointContainsMechanicalComponent);
            }

            return returnValue;
        }

        public override void Delete(int id)
        {
            // The entry point is read again from the store by id, not taken from a passed entity.
            // It matches only when at least one component id is set. An unknown id gives null and
            // goes straight to the base delete.
            var assignedEntities = All.SingleOrDefault(e => e.Id == id && (e.MechanicalComponentId != null || e.ElectronicComponentId != null));

            if (assignedEntities != null)
            {
                Logger.Error("Entry point has assigned a component.");
                throw new InvalidOperationException(ErrorMessages.EntryPointHasAssignedComponent);
            }

            base.Delete(id);
        }

        public bool IsEntityNew(EntryPoint entity)
        {
            // An Id of 0 marks the entity as new. Any other value counts as existing, even one
            // that is not in the store.
            return Equals(entity.Id, 0);
        }

        public override ValidationResult<EntryPoint> Validate(EntryPoint entity)
        {
            var returnValue = base.Validate(entity);

            // The entity itself is excluded by Id. Example: Id 5 with OrderNumber 3 fails if Id 7
            // in the same locking plan also has 3. Saving Id 5 again with its own 3 passes.
            if (AllForLockingplan(entity.LockingplanId).Any(e => e.Id != entity.Id && e.OrderNumber == entity.OrderNumber))
            {
                var error = new PropertyValidationError(
                    this.GetPropertyName<int>(e => e.OrderNumber),
                    ErrorMessages.EntryPointHasToHaveUniqueOrderNumber);

                returnValue.PropertyValidationErrors.Add(error);
            }

            return returnValue;
        }

        public IQueryable<StandardUseElectronicMedium> GetDeniedMedia(int entryPointId)
        {
            var entryPoint = All.FirstOrDefault(ep => ep.Id == entryPointId);

            // The null-conditional covers both a missing entry point and one with no electronic
            // component; in either case an empty query is returned.
            if (entryPoint?.ElectronicComponentId != null)
            {
                // Returns an untracked, deferred query of the media whose denied-components list
                // contains this entry point's electronic component. The query runs only when it is
                // enumerated.
                return Context.ElectronicMedia.AsNoTracking().Where(m => m.ElectronicComponentsWhichMediumIsDenied.Any(ec => ec.Id == entryPoint.ElectronicComponentId));
            }

            return Enumerable.Empty<StandardUseElectronicMedium>().AsQueryable();
        }

        public EntryPointPhoto GetPhoto(int entryPointId)
        {
            // Gives null when no entry point has this id.
            return All.Where(e => e.Id == entryPointId).Include(e => e.Photo).Select(e => e.Photo).SingleOrDefault();
        }

        public SqlCommand CreateEntryPointMechanicalComponentsRelationSqlCommand(EntryPoint entryPoint, int? assignedEntryPointId, MechanicalComponent mechanicalComponent)
        {
            // The UPDATE matches only while the stored Timestamp still equals entryPoint's, so a
            // row changed since it was read stays untouched. The SELECT then returns the new
            // Timestamp only if a row was updated, and an empty result otherwise. The row is
            // chosen by assignedEntryPointId, not entryPoint.Id. The command has no connection
            // attached.
            var sqlCommand =
                new SqlCommand(
                    $"UPDATE Components.EntryPoint " +
                    $"SET MechanicalComponentId = @EntityId " +
                    $"WHERE ((Id = @EntryPointId) AND Timestamp = @Time) " +
                    // ---- Fetch new timestamp ----
                    $"SELECT Timestamp FROM Components.EntryPoint " +
                    $"WHERE @@ROWCOUNT > 0 AND Id = @EntryPointId")
                    {
                        Parameters =
                        {
                            new SqlParameter("@Time", System.Data.SqlDbType.Timestamp) {Value = entryPoint.Timestamp},
                            new SqlParameter("@EntryPointId", System.Data.SqlDbType.Int) {Value = assignedEntryPointId},
                            new SqlParameter("@EntityId", System.Data.SqlDbType.Int) {Value = mechanicalComponent.Id},
                        },
                    };

            return sqlCommand;
        }

        public SqlCommand CreateEntryPointElectronicComponentsRelationSqlCommand(EntryPoint entryPoint, int? assignedEntryPointId, ElectronicComponent electronicComponent)
        {
            // Same statement and timestamp check as the mechanical variant, but it sets
            // ElectronicComponentId.
            var sqlCommand =
                new SqlCommand(
                    $"UPDATE Components.EntryPoint " +
                    $"SET ElectronicComponentId = @EntityId " +
                    $"WHERE ((Id = @EntryPointId) AND Timestamp = @Time) " +
                    // ---- Fetch new timestamp ----
                    $"SELECT Timestamp FROM Components.EntryPoint " +
                    $"WHERE @@ROWCOUNT > 0 AND Id = @EntryPointId")
                    {
                        Parameters =
                        {
                            new SqlParameter("Time", System.Data.SqlDbType.Timestamp) {Value = entryPoint.Timestamp},
                            new SqlParameter("EntryPointId", System.Data.SqlDbType.Int) {Value = assignedEntryPointId},
                            new SqlParameter("EntityId", System.Data.SqlDbType.Int) {Value = electronicComponent.Id},
                        },
                    };

            return sqlCommand;
        }

        public IEnumerable<EntryPoint> GetEntryPointForElectonicComponents(IEnumerable<int?> electonicComponents)
        {
            // Including the path up to the third parent also loads every level in between. The
            // hierarchy and up to three ancestors come back in one query, and ToList runs it at
            // once.
            return
                AllIncluding(ep => ep.Hierarchy, ep => ep.Hierarchy.Parent.Parent.Parent)
                    .Where(ep => electonicComponents.Contains(ep.ElectronicComponentId))
                    .ToList();
        }
    }
}
