/*
 * Read queries behind mass editing of standard media in one locking plan: the media themselves,
 * the plan's time profiles, the component ids each medium may open, and a single medium to copy
 * for duplication. Each method opens its own unit of work and materializes its query with ToArray,
 * ToList, ToDictionary or FirstOrDefault before the using block disposes it. Access profiles are
 * split by OwnerTypeId: the one with 1 supplies the time profile, and those with 2 supply allowed
 * components.
 */
namespace ObroRio.EasyAccess.Data.ReadStore.Media.MassEdit.Standard
{
    using ObroRio.EasyAccess.Data.DataLayer.Repositories;
    using ObroRio.EasyAccess.Data.Model.AccessProfiles;
    using ObroRio.EasyAccess.Data.ReadStore.Media.Filters;
    using ObroRio.EasyAccess.Data.ReadStore.Media.Models;
    using System.Collections.Generic;
    using System.Linq;

    public class StandardMediaMassEditQuery : MediaMassEditQuery<StandardMedium>, IStandardMediaMassEditQuery
    {
        public StandardMediaMassEditQuery(IUnitOfWorkFactory unitOfWorkFactory)
            : base(unitOfWorkFactory)
        {
        }

        /// <summary>
        /// Keeps only the plan's StandardFocusElectronicMedium rows that pass
        /// ManagementStatusFilter.ManagementStatusOk, then flattens each into a StandardMedium.
        /// Person and depot names are guarded, so a medium without a depot, person or person group
        /// gets nulls instead of failing, and TimeProfileId is null when no access profile with
        /// OwnerTypeId 1 exists.
        /// </summary>
        public override IEnumerable<StandardMedium> GetAllMedia(int lockingPlanId)
        {
            using (var uow = this.UnitOfWorkFactory.Create())
            {
                return ManagementStatusFilter.ManagementStatusOk(
                    uow.Context.ElectronicMedia.OfType<Data.Model.Media.StandardFocusElectronicMedium>().Where(ec => ec.LockingplanId == lockingPlanId))
                .Select(m => new StandardMedium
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
                    ManagementStatusId = m.MediumManagementStatusId,
                    PersonFirstName = m.Person == null ? null : m.Person.FirstName,
                    PersonLastName = m.Person == null ? null : m.Person.LastName,
                    PersonGroup = m.Person == null || m.Person.Group == null ? null : m.Person.Group.Name,
                    CommunicationFunctionEnabled = m.HasCommunicationFunction,
                    StartDate = m.StartDate.Date,
                    StartDateActive = m.StartDate.IsActive,
                    EndDate = m.EndDate.Date,
                    EndDateActive = m.EndDate.IsActive,
                    TimeProfileId = m.AccessProfiles.FirstOrDefault(ap => ap.OwnerTypeId == 1).MediumTimeProfileId,
                    DoesCollectEvents = m.DoesCollectEvents
                }).ToArray();
            }
        }

        /// <summary>
        /// Id and name of every medium time profile in the plan, for picking a TimeProfileId; the
        /// list is empty when the plan has none.
        /// </summary>
        public IEnumerable<MediumTimeProfileItem> GetMediumTimeProfiles(int lockingPlanId)
        {
            using (var uow = this.UnitOfWorkFactory.Create())
            {
                return uow.Context
                          .MediaTimeProfiles
                          .Where(t => t.LockingplanId == lockingPlanId)
                          .Select(t => new MediumTimeProfileItem
                          {
                              Id = t.Id,
                              Name = t.Name
                          })
                          .ToList();
            }
        }

        /// <summary>
        /// Maps each medium id to the ids of the components allowed by its access profiles with
        /// OwnerTypeId 2, flattened; a component found in two such profiles appears twice, and a
        /// medium with none maps to an empty array.
        /// </summary>
        public Dictionary<int, int[]> GetAllowedComponents(int lockingPlanId, int? fromMediumCode = null, int? toMediumCode = null)
        {
            using (var uow = this.UnitOfWorkFactory.Create())
            {
                var query = ManagementStatusFilter.ManagementStatusOk(uow.Context.Media.OfType<Data.Model.Media.StandardFocusElectronicMedium>())
                                                                                   .Where(m => m.LockingplanId == lockingPlanId);

                // The code range applies only when both bounds are given, and it is inclusive:
                // from 100 to 102 keeps codes 100, 101 and 102, while a single bound alone is
                // ignored and the whole plan is returned.
                if (fromMediumCode.HasValue && toMediumCode.HasValue)
                {
                    query = query.Where(m => m.MediumCode >= fromMediumCode.Value && m.MediumCode <= toMediumCode.Value);
                }

                return query.Select(m =>
                                    new
                                    {
                                        MediumId = m.Id,
                                        EcIds = m.AccessProfiles
                                        .Where(ap => ap.OwnerTypeId == 2)
                                        .SelectMany(a => a.AllowedComponents.Select(c => c.Id))
                                    })
                            .ToDictionary(m => m.MediumId, m => m.EcIds.ToArray());
            }
        }

        /// <summary>
        /// Loads one medium by id as a duplication template, with no plan or management status
        /// filter, and returns null when no standard focus medium has that id. PersonId and
        /// OldPersonId are not set, so they stay null, while person names and group are copied.
        /// </summary>
        public StandardMedium GetDuplicationTemplateMedium(int id)
        {
            using (var uow = this.UnitOfWorkFactory.Create())
            {
                return uow.Context.ElectronicMedia
                           .OfType<Data.Model.Media.StandardFocusElectronicMedium>()
                           .Where(m => m.Id == id)
                           .Select(m => new StandardMedium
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
                               StartDate = m.StartDate.Date,
                               StartDateActive = m.StartDate.IsActive,
                               EndDate = m.EndDate.Date,
                               EndDateActive = m.EndDate.IsActive,
                               TimeProfileId = m.AccessProfiles.FirstOrDefault(ap => ap.OwnerTypeId == 1).MediumTimeProfileId,
                               DoesCollectEvents = m.DoesCollectEvents
                           }).FirstOrDefault();
            }
        }
    }
}
