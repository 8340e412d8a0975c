/*
 * Manages ELM device records for the user's current locking plan. Storage, validation and change
 * reverting are passed to the ELM device repository. Queries are scoped through
 * QueryForCurrentLockingPlan, which reads the locking plan id from the user manager on each call
 * and eager-loads the locking plan, status and the hierarchy with three ancestor levels. Deletion
 * first clears the device's job transfers through the job manager. Denied media are set by
 * attaching media stubs to the shared unit of work's context, and status names are cached in the
 * instance after the first load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Devices;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model.Devices;
using ObroRio.EasyAccess.Common.Services.Security;
using System.Data.Entity;
using ObroRio.EasyAccess.Data.DataLayer.Facades;
using ObroRio.EasyAccess.Data.Model.Jobs;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Common.Services.Manipulators;

namespace ObroRio.EasyAccess.Common.Services
{
    public class ElmManager : IElmManager
    {
        private readonly IElmDeviceRepository elmDeviceRepository;
        private readonly IElmStatusRepository elmStatusRepository;
        private readonly ICurrentUserManager userManager;
        private readonly IJobManager jobManager;
        private readonly IMediaManager mediaManager;
        private readonly IUnitOfWork unitOfWork;

        /// <summary>
        /// Cache of status id to name, filled lazily by GetElmStatusIdsAndNames; null means it has
        /// not been loaded yet or was cleared by a refresh, and it lives as long as this manager
        /// instance.
        /// </summary>
        private IDictionary<int,string> preloadedElmStatus;

        public ElmManager(IElmDeviceRepository elmDeviceRepository, IElmStatusRepository elmStatusRepository,
            ICurrentUserManager userManager, IJobManager jobManager, IMediaManager mediaManager, IUnitOfWork unitOfWork)
        {
            this.elmDeviceRepository = elmDeviceRepository;
            this.elmStatusRepository = elmStatusRepository;
            this.userManager = userManager;
            this.jobManager = jobManager;
            this.mediaManager = mediaManager;
            this.unitOfWork = unitOfWork;
            
            // The manipulator is given this manager, so it is created only after every dependency
            // field above has been assigned.
            DeviceManipulator = new ElmDeviceManipulator(this);
        }

        public ElmDevice CreateNewElm()
        {
            var newElm = elmDeviceRepository.CreateNew();
            newElm.LockingplanId = userManager.GetCurrentLockingplanId(); //Lockingplan is mandatory
            // Every ELM created here starts with status id 1 along with the current locking plan.
            newElm.ElmStatusId = 1;
            return newElm;
        }

        public IEntityManipulator<ElmDevice, int> DeviceManipulator { get; }

        public void InsertOrUpdateElm(ElmDevice elm)
        {
            elmDeviceRepository.InsertOrUpdate(elm);
        }

        public ValidationResult<ElmDevice> CanDeleteElm(ElmDevice elm)
        {
            return elmDeviceRepository.CanDelete(elm);
        }

        public void DeleteElm(int elmDeviceId)
        {
            // An unknown id returns at once, so no job transfers are touched for a device that
            // does not exist.
            if (elmDeviceRepository.Find(elmDeviceId) == null) return;

            //Delete all mappings between the elm and the jobs
            var connectedJobs = jobManager.GetJobTransfers(
                new[] {6, 4, 2, 3},
                null).Where(jt => jt.ElmDeviceId == elmDeviceId).ToList();

            jobManager.DeleteJobTransfers(connectedJobs);

            // Transfers fetched with 5 and 7 refer to the device through DeviceId rather than
            // ElmDeviceId; they are kept and only unlinked, before the device is deleted, so none
            // still points at its id.
            jobManager.GetJobTransfers(new[] {5, 7}, null)
                .Where(jt => jt.DeviceId == elmDeviceId)
                .ToList()
                .ForEach(t => t.DeviceId = null);

            elmDeviceRepository.Delete(elmDeviceId);
        }

        public void RevertChanges(object untypedEntity)
        {
            elmDeviceRepository.RevertChanges(untypedEntity);
        }

        public void RevertChanges(ElmDevice elm)
        {
            elmDeviceRepository.RevertChanges(elm);
        }

        public ValidationResult<ElmDevice> ValidateElmProperty(ElmDevice entity,
            System.Linq.Expressions.Expression<System.Func<ElmDevice, object>> propertyDescriptor)
        {
            return elmDeviceRepository.ValidateProperty(entity, propertyDescriptor);
        }

        public ValidationResult<ElmDevice> ValidateElm(ElmDevice entity)
        {
            return elmDeviceRepository.Validate(entity);
        }

        public IEnumerable<ElmDevice> GetAllElms()
        {
            // This query is not filtered by locking plan and is not materialized, so it runs each
            // time the result is enumerated; the last Include loads the hierarchy's parent,
            // grandparent and great-grandparent.
            return elmDeviceRepository.All
                .Include(e => e.Lockingplan)
                .Include(e => e.Hierarchy)
                .Include(e => e.ElmStatus)
                .Include(e => e.Hierarchy.Parent.Parent.Parent);
        }

        public IEnumerable<ElmDevice> GetElmsForCurrentLockingPlan()
        {
            // ToList runs the query right away, unlike GetAllElms, which hands back a deferred
            // query.
            return QueryForCurrentLockingPlan().ToList();
        }

        public IEnumerable<ElmDevice> GetElmsWithDetailsForLockingPlan(int lockingPlanId)
        {
            return QueryForLockingPlan(lockingPlanId).Include(elm => elm.DeniedMedia).ToList();
        }

        public bool ExistsAnyElm()
        {
            return QueryForCurrentLockingPlan().Any();
        }

        public ElmDevice GetElmWithDetails(int id)
        {
            return QueryForCurrentLockingPlan().Include(elm => elm.DeniedMedia).FirstOrDefault(elm => elm.Id == id);
        }

        public void SetDeniedMedia(int elmDeviceId, IEnumerable<int> mediumCodes)
        {
            // The medium manager's id-to-code pairs are inverted into a code-to-id lookup; for
            // example, pairs {7 → 1234} give {1234 → 7}, so mediumCodes [1234, 999] produce one
            // stub with Id 7 and the unknown 999 is skipped. Duplicate codes make ToDictionary
            // throw.
            var mediaDict = mediaManager.GetElectronicMediumCodes().ToDictionary(kvp => kvp.Value, kvp => kvp.Key);

            var deniedMediaList = new List<ElectronicMediumBase>();

            foreach (var medium in mediumCodes)
            {
                int id;
                if (mediaDict.TryGetValue(medium, out id))
                {
                    var fpEM = new FocusPlusElectronicMedium() { Id = id };
                    // Attaching a stub that carries only an Id lets the context treat it as an
                    // existing medium, so assigning it to DeniedMedia links the row without
                    // loading it.
                    unitOfWork.Context.Media.Attach(fpEM);
                    deniedMediaList.Add(fpEM);
                }
            }

            // If the device is not in the current locking plan, nothing is assigned; otherwise the
            // loaded DeniedMedia collection is replaced as a whole, so media whose codes are left
            // out are no longer denied.
            var elm = GetElmWithDetails(elmDeviceId);
            if (elm != null)
            {
                elm.DeniedMedia = deniedMediaList;
            }
        }

        public IDictionary<int, string> GetElmStatusIdsAndNames(bool refresh = false)
        {
            if (refresh)
            {
                preloadedElmStatus = null;
            }
            // When refresh is true the cache has just been dropped, so the repository is read
            // again; otherwise it is read only on the first call.
            return preloadedElmStatus ?? (preloadedElmStatus = elmStatusRepository.GetIdsAndNamesDictionary());
        }

        private IQueryable<ElmDevice> QueryForLockingPlan(int lockingplanId)
        {
            return elmDeviceRepository
                .AllForLockingplanIncluding(lockingplanId, e => e.Lockingplan, e => e.Hierarchy, e => e.ElmStatus,
                    e => e.Hierarchy.Parent.Parent.Parent);
        }

        /// <summary>
        /// The locking plan id is read on every call, so a change to the user's current plan
        /// affects the very next query.
        /// </summary>
        private IQueryable<ElmDevice> QueryForCurrentLockingPlan()
        {
            var lockingplanId = userManager.GetCurrentLockingplanId();
            return QueryForLockingPlan(lockingplanId);
        }
    }
}
