/*
 * Reads, for one locking plan and one medium type, each medium's id, code, mutation-number flag,
 * designation and person details. The item class is the flat row returned, and the query class
 * opens a unit of work per call and materializes the list before disposing it.
 */
namespace ObroRio.EasyAccess.Data.ReadStore.Media
{
    using System.Collections.Generic;
    using System.Linq;
    using DataLayer.Repositories;
    using Filters;
    using Model;

    /// <summary>
    /// One row per medium; person fields are null when the medium has no person, and PersonGroup is
    /// also null when the person has no group.
    /// </summary>
    public class MediaFullJobsPrepareItem
    {
        public int Id
        {
            get;
            set;
        }

        public int? MediaCode
        {
            get;
            set;
        }

        public bool IgnoreMutationNumber
        {
            get;
            set;
        }

        public string DesignationCode
        {
            get;
            set;
        }

        public string DesignationName
        {
            get;
            set;
        }

        public string PersonGroup
        {
            get;
            set;
        }

        public string PersonFirstName
        {
            get;
            set;
        }

        public string PersonLastName
        {
            get;
            set;
        }
    }

    public class MediaFullJobsPrepareQuery : IMediaFullJobsPrepareQuery
    {
        /// <summary>
        /// Kept for the object's lifetime; each query call creates and disposes its own unit of
        /// work from it.
        /// </summary>
        private readonly IUnitOfWorkFactory uowFactory;

        public MediaFullJobsPrepareQuery(IUnitOfWorkFactory uowFactory)
        {
            this.uowFactory = uowFactory;
        }
    
        /// <summary>
        /// The plan's media of the given type that are still in use, with designation and person.
        /// </summary>
        public IEnumerable<MediaFullJobsPrepareItem> GetAllElectronicMedia<TMedium>(int lockingPlanId) where TMedium : Model.Media.StandardUseElectronicMedium
        {
            // The plan filter is applied before the ManagementStatusOk extension, and ToList runs
            // inside the using block because the query cannot be enumerated once the unit of work
            // is disposed.
            using (var uow = this.uowFactory.Create())
            {
                return uow.Context.ElectronicMedia.OfType<TMedium>()
                    .Where(m => m.LockingplanId == lockingPlanId)
                    .ManagementStatusOk()
                    .Select(m => new MediaFullJobsPrepareItem
                    {
                        Id = m.Id,
                        MediaCode = m.MediumCode,
                        IgnoreMutationNumber = m.IgnoreMutationNumber,
                        DesignationCode = m.Designation.Code,
                        DesignationName = m.Designation.Name,
                        PersonGroup = m.Person == null || m.Person.Group == null ? null : m.Person.Group.Name,
                        PersonFirstName = m.Person == null ? null : m.Person.FirstName,
                        PersonLastName = m.Person == null ? null : m.Person.LastName
                    })
                    .ToList();
            }
        }
}
}
