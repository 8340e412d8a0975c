/*
 * Reads Focus electronic media of one locking plan, and the data a mass edit needs around them,
 * through short-lived units of work. Each public method opens its own unit of work from the
 * factory held by the base class, runs one query and materializes the result before the unit of
 * work is disposed, so the calls share no state and may be made in any order. Media are projected
 * into FocusMedium objects. Allowed and denied electronic component ids come back as separate
 * dictionaries keyed by medium id, optionally narrowed to an inclusive medium-code range.
 */
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.Model.GarbeRia;
using ObroRio.EasyAccess.Data.ReadStore.Media.Filters;
using ObroRio.EasyAccess.Data.ReadStore.Media.Models;
using System.Collections.Generic;
using System.Linq;

namespace ObroRio.EasyAccess.Data.ReadStore.Media.MassEdit.Focus
{
    public class FocusMediaMassEditQuery : MediaMassEditQuery<FocusMedium>, IFocusMediaMassEditQuery
    {
        /// <summary>
        /// The factory is handed to the base class, which exposes it as UnitOfWorkFactory for every
        /// query below.
        /// </summary>
        public FocusMediaMassEditQuery(IUnitOfWorkFactory unitOfWorkFactory) : base(unitOfWorkFactory)
        {
        }

        /// <summary>
        /// Returns only StandardFocusElectronicMedium rows of the given plan that pass the
        /// ManagementStatusOk filter; ToArray runs the query while the unit of work is still open.
        /// </summary>
        public override IEnumerable<FocusMedium> GetAllMedia(int lockingPlanId)
        {
            using (var uow = UnitOfWorkFactory.Create())
            {
                // Depot and Person are null-checked before their names are read, so a medium
                // without a depot or person gets null names; the time profile id comes from the
                // first access profile whose OwnerTypeId is 1.
                return (from m in uow.Context.ElectronicMedia.OfType<StandardFocusElectronicMedium>().Where(ec => ec.LockingplanId == lockingPlanId).ManagementStatusOk()
                        select new FocusMedium
                        {
                            Id = m.Id,
                            MediumCode = m.MediumCode,
                            KeyTypeId = m.Article.KeyTypeId,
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
                            AutoUpdateEndDateActive = m.ValidationActive,
                            StartDate = m.StartDate.Date,
                            StartDateActive = m.StartDate.IsActive,
                            EndDate = m.EndDate.Date,
                            EndDateActive = m.EndDate.IsActive,
                            DoesCollectEvents = m.DoesCollectEvents,
                            DoesCollectBatteryStatus = m.DoesCollectBatteryStatus,
                            TimeProfileId = m.AccessProfiles.FirstOrDefault(ap => ap.OwnerTypeId == 1).MediumTimeProfileId
                        }).ToArray();
            }
        }

        /// <summary>
        /// Lists the id and name of each medium time profile defined for the plan; a plan with none
        /// yields an empty list.
        /// </summary>
        public IEnumerable<MediumTimeProfileItem> GetMediumTimeProfiles(int lockingPlanId)
        {
            using (var uow = UnitOfWorkFactory.Create())
            {
                return (from t in uow.Context.MediaTimeProfiles
                        where t.LockingplanId == lockingPlanId
                        select new MediumTimeProfileItem
                        {
                            Id = t.Id,
                            Name = t.Name
                        }).ToList();
            }
        }

        /// <summary>
        /// True when at least one VntDevices row belongs to the plan; Any lets the query stop at
        /// the first match.
        /// </summary>
        public bool ExistsVntInLockingPlan(int lockingPlanId)
        {
            using (var uow = UnitOfWorkFactory.Create())
            {
                return uow.Context.VntDevices.Any(d => d.LockingplanId == lockingPlanId);
            }
        }

        /// <summary>
        /// Maps each medium id to the component ids allowed by its first access profile with
        /// OwnerTypeId 1.
        /// </summary>
        public Dictionary<int, int[]> GetAllowedComponents(int lockingPlanId, int? fromMediumCode = null, int? toMediumCode = null)
        {
            using (var uow = UnitOfWorkFactory.Create())
            {
                var mediaQuery = uow.Context.Media.OfType<StandardFocusElectronicMedium>().ManagementStatusOk().Where(m => m.LockingplanId == lockingPlanId);

                // The range applies only when both bounds are given; with either bound missing,
                // every medium of the plan is kept. Bounds are inclusive: from 100 to 102 keeps
                // codes 100, 101 and 102.
                if (fromMediumCode != null && toMediumCode != null)
                {
                    mediaQuery = mediaQuery.Where(m => m.MediumCode >= fromMediumCode.Value && m.MediumCode <= toMediumCode.Value);
                }

                // The component ids stay part of the query here; ToDictionary executes the whole
                // query and turns each id set into an array before the unit of work is disposed.
                var allAllowedEcsPerMedium = mediaQuery.Select(m => new
                {
                    MediumId = m.Id,
                    EcIds = m.AccessProfiles.FirstOrDefault(ap => ap.OwnerTypeId == 1).AllowedComponents.Select(c => c.Id)
                });

                return allAllowedEcsPerMedium.ToDictionary(m => m.MediumId, m => m.EcIds.ToArray());
            }
        }

        /// <summary>
        /// Same filtering as GetAllowedComponents, but the ids come from the medium's
        /// ElectronicComponentsWhichMediumIsDenied collection instead of an access profile.
        /// </summary>
        public Dictionary<int, int[]> GetDeniedComponents(int lockingPlanId, int? fromMediumCode = null, int? toMediumCode = null)
        {
            using (var uow = UnitOfWorkFactory.Create())
            {
                var mediaQuery = uow.Context.Media.OfType<StandardFocusElectronicMedium>().ManagementStatusOk().Where(m => m.LockingplanId == lockingPlanId);

                // Same both-or-neither inclusive range rule as in GetAllowedComponents.
                if (fromMediumCode != null && toMediumCode != null)
                {
                    mediaQuery = mediaQuery.Where(m => m.MediumCode >= fromMediumCode.Value && m.MediumCode <= toMediumCode.Value);
                }

                var allDeniedEcsPerMedium = mediaQuery.Select(m => new
                {
                    m.Id,
                    EcIds = m.ElectronicComponentsWhichMediumIsDenied.Select(c => c.Id)
                });

                return allDeniedEcsPerMedium.ToDictionary(m => m.Id, m => m.EcIds.ToArray());
            }
        }

        /// <summary>
        /// Loads one medium by id as a duplication template; unlike GetAllMedia it applies no
        /// locking plan or ManagementStatusOk filter, sets ManagementStatusId and leaves PersonId
        /// and OldPersonId unset. Returns null when no Focus medium has that id.
        /// </summary>
        public FocusMedium GetDuplicationTemplateMedium(int id)
        {
            using (var uow = UnitOfWorkFactory.Create())
            {
                return uow.Context.ElectronicMedia.OfType<StandardFocusElectronicMedium>().Where(m => m.Id == id)
                    .Select(m => new FocusMedium
                    {
                        Id = m.Id,
                        MediumCode = m.MediumCode,
                        KeyTypeId = m.Article.KeyTypeId,
                        MediumTypeId = m.MediumTypeId,
                        DesignationCode = m.Designation.Code,
                        DesignationName = m.Designation.Name,
                        DepotId = m.Depot.Id,
                        OldDepotId = m.OldDepotId,
                        DepotName = m.Depot == null ? null : m.Depot.Name,
                        DepotPlace = m.DepotPlace,
                        OldDepotPlace = m.OldDepotPlace,
                        ManagementStatusId = m.MediumManagementStatusId,
                        PersonFirstName = m.Person == null ? null : m.Person.FirstName,
                        PersonLastName = m.Person == null ? null : m.Person.LastName,
                        PersonGroup = m.Person == null || m.Person.Group == null ? null : m.Person.Group.Name,
                        CommunicationFunctionEnabled = m.HasCommunicationFunction,
                        AutoUpdateEndDateActive = m.ValidationActive,
                        StartDate = m.StartDate.Date,
                        StartDateActive = m.StartDate.IsActive,
                        EndDate = m.EndDate.Date,
                        EndDateActive = m.EndDate.IsActive,
                        DoesCollectEvents = m.DoesCollectEvents,
                        DoesCollectBatteryStatus = m.DoesCollectBatteryStatus,
                        TimeProfileId = m.AccessProfiles.FirstOrDefault(ap => ap.OwnerTypeId == 1).MediumTimeProfileId
                    }).FirstOrDefault();
            }
        }
    }
}
