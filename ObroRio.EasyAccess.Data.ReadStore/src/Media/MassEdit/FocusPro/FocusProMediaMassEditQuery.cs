/*
 * Reads the FocusPlus electronic media of a locking plan for mass editing, shaped into flat
 * FocusProMedium records, along with per-medium maps of access profile ids and denied component
 * ids. Each method creates its own unit of work from the base class's factory and materializes the
 * results before disposing it. The plan-wide reads keep only media that pass ManagementStatusOk.
 * The template lookup filters by id alone. The two map methods share an optional medium-code range
 * filter.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.ReadStore.Media.Filters;

namespace ObroRio.EasyAccess.Data.ReadStore.Media.MassEdit.FocusPro
{
    public class FocusProMediaMassEditQuery : MediaMassEditQuery<FocusProMedium>, IFocusProMediaMassEditQuery
    {
        public FocusProMediaMassEditQuery(IUnitOfWorkFactory unitOfWorkFactory) : base(unitOfWorkFactory)
        {
        }

        public override IEnumerable<FocusProMedium> GetAllMedia(int lockingPlanId)
        {
            using (var ctx = UnitOfWorkFactory.Create())
            {
                // Depot and person names are guarded with explicit null checks, so a medium
                // without a depot or person yields null names rather than reading through a
                // missing relation.
                return ctx.Context.ElectronicMedia.OfType<FocusPlusElectronicMedium>()
                    .Where(ec => ec.LockingplanId == lockingPlanId)
                    .ManagementStatusOk()
                    .OfType<FocusPlusElectronicMedium>()
                    .Select(m => new FocusProMedium()
                    {
                        Id = m.Id,
                        MediumCode = m.MediumCode,
                        MediumTypeId = m.MediumTypeId,
                        DesignationCode = m.Designation.Code,
                        DesignationName = m.Designation.Name,
                        DepotId = m.Depot.Id,
                        OldDepotId = m.OldDepotId,
                        DepotName = m.Depot == null ? null : m.Depot.Name,
                        DepotPlace = m.DepotPlace,
                        OldDepotPlace = m.OldDepotPlace,
                        PersonId = m.Person.Id,
                        OldPersonId = m.OldPersonId,
                        PersonFirstName = m.Person == null ? null : m.Person.FirstName,
                        PersonLastName = m.Person == null ? null : m.Person.LastName,
                        PersonGroup = m.Person == null || m.Person.Group == null ? null : m.Person.Group.Name,
                        CommunicationFunctionEnabled = m.HasCommunicationFunction,
                        StartDate = m.StartDate.Date,
                        StartDateActive = m.StartDate.IsActive,
                        EndDate = m.EndDate.Date,
                        EndDateActive = m.EndDate.IsActive,
                        DoesCollectEvents = m.DoesCollectEvents,
                        DoesCollectBatteryStatus = m.DoesCollectBatteryStatus,
                        AutoUpdateEndDateActive = m.ValidationActive,
                        AutoUpdateDistance = m.AutoUpdateDistance
                    })
                    .ToArray();
            }
        }

        /// <summary>
        /// Maps each medium id to the ids of its access profiles; a medium with no profiles maps to
        /// an empty array. Each medium is one row of the query, so ToDictionary gets no duplicate
        /// keys.
        /// </summary>
        public Dictionary<int, int[]> GetAccessProfiles(int lockingPlanId, int? fromMediumCode = null, int? toMediumCode = null)
        {
            using (var ctx = UnitOfWorkFactory.Create())
            {
                var query = ctx.Context.Media.OfType<FocusPlusElectronicMedium>()
                    .ManagementStatusOk()
                    .Where(m => m.LockingplanId == lockingPlanId);
                // The range applies only when both bounds are given; with either one null, all of
                // the plan's media are returned. Bounds are inclusive: from 100 to 105 covers six
                // codes, 100 and 105 included, and if from is greater than to nothing matches.
                if (fromMediumCode.HasValue && toMediumCode.HasValue)
                {
                    query = query.Where(m => m.MediumCode >= fromMediumCode.Value && m.MediumCode <= toMediumCode.Value);
                }
                var medmap = query.Select(m => new { Id = m.Id, ApIds = m.AccessProfiles.Select(ap => ap.Id) });
                // ToDictionary runs the query, so it must stay inside the using block; the inner
                // profile id sequences become arrays here.
                return medmap.ToDictionary(m => m.Id, m => m.ApIds.ToArray());
            }
        }

        /// <summary>
        /// Same filters and dictionary shape as GetAccessProfiles, but each medium maps to the ids
        /// of components on which it is denied, or to an empty array when there are none.
        /// </summary>
        public Dictionary<int, int[]> GetDeniedComponents(int lockingPlanId, int? fromMediumCode = null, int? toMediumCode = null)
        {
            using (var ctx = UnitOfWorkFactory.Create())
            {
                var query = ctx.Context.Media.OfType<FocusPlusElectronicMedium>()
                    .ManagementStatusOk()
                    .Where(m => m.LockingplanId == lockingPlanId);
                if (fromMediumCode.HasValue && toMediumCode.HasValue)
                {
                    query = query.Where(m => m.MediumCode >= fromMediumCode.Value && m.MediumCode <= toMediumCode.Value);
                }
                var medmap = query.Select(m => new { Id = m.Id, EcIds = m.ElectronicComponentsWhichMediumIsDenied.Select(c => c.Id) });
                return medmap.ToDictionary(m => m.Id, m => m.EcIds.ToArray());
            }
        }

        /// <summary>
        /// Fetches one medium by id as a template for duplication. Unlike GetAllMedia it applies
        /// neither the locking plan nor the ManagementStatusOk filter, and the result has no depot,
        /// person ids or old values. It returns null when no FocusPlus medium has that id.
        /// </summary>
        public FocusProMedium GetDuplicationTemplateMedium(int id)
        {
            using (var ctx = UnitOfWorkFactory.Create())
            {
                return ctx.Context.ElectronicMedia.OfType<FocusPlusElectronicMedium>()
                    .Where(m => m.Id == id)
                    .Select(m => new FocusProMedium()
                    {
                        Id = m.Id,
                        MediumCode = m.MediumCode,
                        MediumTypeId = m.MediumTypeId,
                        DesignationCode = m.Designation.Code,
                        DesignationName = m.Designation.Name,
                        PersonFirstName = m.Person == null ? null : m.Person.FirstName,
                        PersonLastName = m.Person == null ? null : m.Person.LastName,
                        PersonGroup = m.Person == null || m.Person.Group == null ? null : m.Person.Group.Name,
                        CommunicationFunctionEnabled = m.HasCommunicationFunction,
                        StartDate = m.StartDate.Date,
                        StartDateActive = m.StartDate.IsActive,
                        EndDate = m.EndDate.Date,
                        EndDateActive = m.EndDate.IsActive,
                        DoesCollectEvents = m.DoesCollectEvents,
                        DoesCollectBatteryStatus = m.DoesCollectBatteryStatus,
                        AutoUpdateEndDateActive = m.ValidationActive,
                        AutoUpdateDistance = m.AutoUpdateDistance
                    })
                    .FirstOrDefault();
            }
        }
    }
}
