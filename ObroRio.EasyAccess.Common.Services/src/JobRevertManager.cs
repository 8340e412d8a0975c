/*
 * Builds the set of finished or cancelled job changes that have to be undone together with one
 * chosen change, and then cancels that set. InitializeData loads the changes of the current
 * locking plan and indexes them by medium, component, UIU device or VNT device. It then walks out
 * from the chosen change: later changes on the same item, and whole change groups they belong to,
 * are collected recursively, each one gated by EvaluateChangeWeight. The result is reduced to one
 * change per group hash, ordered newest first, and scanned to set four flags. RevertChanges only
 * works after InitializeData and throws when any flag is set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GalleTec.Utility.Core.Collections;
using ObroRio.EasyAccess.Common.Services.Changes;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.Model.AccessProfiles;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Jobs;
using ObroRio.EasyAccess.Data.Model.Jobs.Helpers;
using ObroRio.EasyAccess.Data.Model.Media;

namespace ObroRio.EasyAccess.Common.Services {
    
    /// <summary>
    /// Holds per-call state, so one instance serves one chosen change at a time; every
    /// InitializeData call rebuilds the maps and caches from scratch.
    /// </summary>
    public class JobRevertManager {
        
        private readonly IJobManager jobManager;
        private readonly ICurrentUserManager userManager;
        private readonly IComponentsManager componentsManager;
        private readonly IMediaManager mediaManager;
        private readonly IAccessProfileManager accessProfileManager;
        /// <summary>
        /// The chosen change; its Id is the lower bound used by all the recently-unassigned checks
        /// below.
        /// </summary>
        private EntityChange entityChange;
        /// <summary>
        /// Every loaded change of the plan; it is handed unchanged to CancelChanges next to the
        /// preview.
        /// </summary>
        private List<EntityChange> allChangesList;
        private List<EntityChange> changesToRevertPreview;
        /// <summary>
        /// Each map is keyed by the item id and holds that item's loaded changes. A change goes
        /// only into the first map whose id it carries, checked as medium, component, UIU device,
        /// then VNT device.
        /// </summary>
        private Dictionary<int, List<EntityChange>> mediaToChangesMap;
        private Dictionary<int, List<EntityChange>> componentsToChangesMap;
        private Dictionary<int, List<EntityChange>> uiuDevicesToChangesMap;
        private Dictionary<int, List<EntityChange>> vntDevicesToChangesMap;
        /// <summary>
        /// Lookup caches filled lazily during weight evaluation, so each medium, component or
        /// profile is fetched at most once per InitializeData call.
        /// </summary>
        private Dictionary<int, StandardUseElectronicMedium> mediaCache;
        private Dictionary<int, ElectronicComponent> componentsCache;
        private Dictionary<int, AccessProfile> accessProfileCache;
        /// <summary>
        /// Stays null until InitializeData has run.
        /// </summary>
        public IEnumerable<EntityChange> ChangesToRevertPreview {
            get { return changesToRevertPreview; }
        }
        /// <summary>
        /// Each flag is an any-match over the related changes before hash filtering, so a change
        /// dropped as a duplicate still counts.
        /// </summary>
        public bool HasBlockingOperation { get; private set; }
        public bool TransferInProgress { get; private set; }
        public bool HasRevertedChanges { get; private set; }
        public bool HasJobNumberResetJobs { get; private set; }
        
        public JobRevertManager(IJobManager jobManager, ICurrentUserManager userManager, IMediaManager mediaManager, IAccessProfileManager accessProfileManager, IComponentsManager componentsManager) {
            this.jobManager = jobManager;
            this.userManager = userManager;
            this.mediaManager = mediaManager;
            this.componentsManager = componentsManager;
            this.accessProfileManager = accessProfileManager;
        }

        public void InitializeData(EntityChange change, bool detectProgress = false) {
            // With no chosen change on a SeaNet plan, the preview is empty and
            // HasJobNumberResetJobs is forced true, so RevertChanges will throw. The maps, caches
            // and other flags keep whatever an earlier call left.
            if (change == null && userManager.IsCurrentLockingPlanSeaNet()) {
                HasJobNumberResetJobs = true;
                changesToRevertPreview = new List<EntityChange>();
                return;
            }
            if (change == null) {
                throw new ArgumentNullException("change");
            }
            // With detectProgress, changes whose transfer is under way (Edited) are loaded too, so
            // TransferInProgress can become true. Without it, that flag always stays false.
            var entityChangeStates = detectProgress 
                ? new[] { JobTransferStatus.Finished, JobTransferStatus.Cancelled, JobTransferStatus.Edited, } 
                : new[] { JobTransferStatus.Finished, JobTransferStatus.Cancelled, };
            entityChange = change;
            // Only changes of the current locking plan in the chosen states are loaded; the chosen
            // change itself is normally among them.
            allChangesList = jobManager.GetEntityChanges(entityChangeStates, userManager.GetCurrentLockingplanId()).CastToList();
            mediaToChangesMap = new Dictionary<int, List<EntityChange>>();
            componentsToChangesMap = new Dictionary<int, List<EntityChange>>();
            uiuDevicesToChangesMap = new Dictionary<int, List<EntityChange>>();
            vntDevicesToChangesMap = new Dictionary<int, List<EntityChange>>();
            mediaCache = new Dictionary<int, StandardUseElectronicMedium>();
            componentsCache = new Dictionary<int, ElectronicComponent>();
            accessProfileCache = new Dictionary<int, AccessProfile>();
            // A change that carries none of the four ids lands in no map. If such a change is the
            // chosen one, ComputeRelatedChanges throws InvalidDataException.
            allChangesList.ForEach(ch => {
                if (ch.MediumId.HasValue) {
                    List<EntityChange> items;
                    if (!mediaToChangesMap.TryGetValue(ch.MediumId.Value, out items)) {
                        mediaToChangesMap[ch.MediumId.Value] = items = new List<EntityChange>();
                    }
                    items.Add(ch);
                } else if (ch.ElectronicComponentId.HasValue) {
                    List<EntityChange> items;
                    if (!componentsToChangesMap.TryGetValue(ch.ElectronicComponentId.Value, out items)) {
                        componentsToChangesMap[ch.ElectronicComponentId.Value] = items = new List<EntityChange>();
                    }
                    items.Add(ch);
                } else if (ch.UiuDeviceId.HasValue) {
                    List<EntityChange> items;
                    if (!uiuDevicesToChangesMap.TryGetValue(ch.UiuDeviceId.Value, out items)) {
                        uiuDevicesToChangesMap[ch.UiuDeviceId.Value] = items = new List<EntityChange>();
                    }
                    items.Add(ch);
                } else if (ch.VntDeviceId.HasValue) {
                    List<EntityChange> items;
                    if (!vntDevicesToChangesMap.TryGetValue(ch.VntDeviceId.Value, out items)) {
                        vntDevicesToChangesMap[ch.VntDeviceId.Value] = items = new List<EntityChange>();
                    }
                    items.Add(ch);
                }
            });
            // The map entry for the chosen change's item must exist, so that item needs at least
            // one loaded change; otherwise the dictionary indexer throws KeyNotFoundException.
            var changesToRevert = GetRelatedChanges(allChangesList, entityChange);
            var filteredByHashChanges = new List<EntityChange>();
            // A linear scan per change, so this is quadratic in the result size. When three
            // related changes share a group hash, only one reaches the preview, and which one
            // depends on the enumeration order of the HashSet.
            foreach (var relatedChange in changesToRevert) {
                // Checking EntityChanges with the same hash,
                // we want to revert such changes from the same transformation only once.
                if (!filteredByHashChanges.Any(ch => ch.CompareGroupHash(relatedChange))) {
                    filteredByHashChanges.Add(relatedChange);
                }
            }
            // Newest first by Id; this is also the order in which the preview is passed to
            // CancelChanges.
            changesToRevertPreview = filteredByHashChanges.OrderByDescending(x => x.Id).ToList();
            HasBlockingOperation = changesToRevert.Any(ch => ch.ChangeTypeId == (int)ChangeType.Medium_FullRewriteBlocking || ch.ChangeTypeId == (int)ChangeType.Component_FullRewriteBlocking || ch.ChangeTypeId == (int)ChangeType.UiuDevice_FullRewriteBlocking || ch.ChangeTypeId == (int)ChangeType.VntDevice_FullRewriteBlocking);
            TransferInProgress = changesToRevert.Any(ch => ch.JobTransferStatusId == JobTransferStatus.Edited);
            HasRevertedChanges = changesToRevert.Any(ch => ch.IsRevert);
            // For a medium change the medium's IgnoreMutationNumber alone decides. A component
            // change counts only when it also ended as Cancelled.
            HasJobNumberResetJobs = changesToRevert.Any(ch => ch.Medium != null ? ch.Medium.IgnoreMutationNumber : (ch.ElectronicComponent != null && ch.ElectronicComponent.IgnoreMutationNumber && ch.JobTransferStatusId == JobTransferStatus.Cancelled));
        }

        
        /// <summary>
        /// Starts the recursion at depth 0 with an empty result set. The set is shared by all
        /// recursive calls and doubles as the visited marker.
        /// </summary>
        private HashSet<EntityChange> GetRelatedChanges(IList<EntityChange> changeList, EntityChange currentChange) {
            var computeResults = new HashSet<EntityChange>();
            ComputeRelatedChanges(changeList, currentChange, computeResults, 0);
            return computeResults;
        }

        private void ComputeRelatedChanges(IList<EntityChange> changeList, EntityChange currentChange, HashSet<EntityChange> results, int recursionDepth) {
            // The depth cap turns a very deep chain of groups into a catchable
            // NotSupportedException instead of a StackOverflowException, which a .NET process
            // cannot catch.
            if (recursionDepth > 1500) {
                throw new NotSupportedException("Can't compute related changeas because of an impending stack overflow.");
            }
            List<EntityChange> relatedChangesNodes;
            if (currentChange.MediumId.HasValue) {
                // Takes the same item's changes at or after the current one, newest first. With
                // current Id 40 and medium changes 35, 40 and 52, the nodes are 52 then 40; the
                // current change itself is included.
                relatedChangesNodes = mediaToChangesMap[currentChange.MediumId.Value].Where(ch => ch.Id >= currentChange.Id).OrderByDescending(x => x.Id).ToList();
            } else if (currentChange.ElectronicComponentId.HasValue) {
                relatedChangesNodes = componentsToChangesMap[currentChange.ElectronicComponentId.Value].Where(ch => ch.Id >= currentChange.Id).OrderByDescending(x => x.Id).ToList();
            } else if (currentChange.UiuDeviceId.HasValue) {
                relatedChangesNodes = uiuDevicesToChangesMap[currentChange.UiuDeviceId.Value].Where(ch => ch.Id >= currentChange.Id).OrderByDescending(x => x.Id).ToList();
            } else if (currentChange.VntDeviceId.HasValue) {
                relatedChangesNodes = vntDevicesToChangesMap[currentChange.VntDeviceId.Value].Where(ch => ch.Id >= currentChange.Id).OrderByDescending(x => x.Id).ToList();
            } else {
                throw new InvalidDataException("Unsupported change type.");
            }
            foreach (var reverseChange in relatedChangesNodes) {
                // A change rejected by weight is not added, but it can be met again through
                // another path and is then evaluated once more. The cached lookups give the same
                // answer.
                if (results.Contains(reverseChange) || !EvaluateChangeWeight(reverseChange)) {
                    continue;
                }
                // Assign the related change and look for other relevant changes.
                results.Add(reverseChange);
                // Assume that only changes from the same transformation could have been made in the same time.
                var changeGroupId = reverseChange.ChangeGroupId;
                // Each not-yet-collected member of the same group starts its own walk from its own
                // Id. That member is only added inside that call, and only when it passes the
                // weight check.
                foreach (var innerChange in changeList.Where(ch => ch.ChangeGroupId == changeGroupId && !results.Contains(ch))) {
                    if (results.Contains(innerChange)) {
                        continue;
                    }
                    ComputeRelatedChanges(changeList, innerChange, results, recursionDepth + 1);
                }
            }
        }
        
        /// <summary>
        /// Decides whether a related change still matters to the revert. Device changes always
        /// count. A change of an access profile, time profile or calendar, recorded on a medium or
        /// component that uses it, counts only when the item is still assigned now, or was
        /// unassigned at or after the chosen change.
        /// </summary>
        protected virtual bool EvaluateChangeWeight(EntityChange evalChange) {
            // Device changes have no assignment to verify and are always kept.
            if (evalChange.UiuDeviceId.HasValue || evalChange.VntDeviceId.HasValue) {
                return true;
            }
            List<EntityChange> unfinishedChanges;
            if (evalChange.MediumId.HasValue) {
                var mediumId = evalChange.MediumId.Value;
                // evalChange came out of this map, so the entry for its medium exists here.
                unfinishedChanges = mediaToChangesMap.GetValueOrDefault(mediumId);
                switch ((ChangeType)evalChange.ChangeTypeId) {
                    case ChangeType.AccessProfile_MediumTimeProfile:
                    case ChangeType.AccessProfile_StartDate:
                    case ChangeType.AccessProfile_StartDateActive:
                    case ChangeType.AccessProfile_EndDate:
                    case ChangeType.AccessProfile_EndDateActive:
                    case ChangeType.AccessProfile_AllowedDoorGroups:
                    case ChangeType.AccessProfile_AllowedComponents:
                    // A property change of an access profile matters only if the medium still
                    // holds that profile, or lost it at or after the chosen change.
                    case ChangeType.AccessProfile_DeniedComponents: {
                        var recentlyUnassigned = FindRecentlyUnassignedAccessProfile(unfinishedChanges, evalChange.EntityId);
                        var stillAssigned = CheckAccessProfileAssignment(mediumId, evalChange.EntityId);
                        return recentlyUnassigned || stillAssigned;
                    }
                    // A time-zone change of a medium time profile matters only if that profile is
                    // still reachable through the medium's access profiles, or was recently
                    // detached.
                    case ChangeType.MediumTimeProfile_TimeZones: {
                        var recentlyUnassigned = FindRecentlyUnassignedMediumTimeProfile(unfinishedChanges, evalChange.EntityId, mediumId);
                        var stillAssigned = CheckMediumTimeProfileAssignment(mediumId, evalChange.EntityId);
                        return recentlyUnassigned || stillAssigned;
                    }
                    default:
                        return true;
                }
            }
            // Any change reaching this point is treated as a component change. Medium and device
            // changes have returned above.
            var componentId = evalChange.ElectronicComponentId.Value;
            unfinishedChanges = componentsToChangesMap.GetValueOrDefault(componentId);
            switch ((ChangeType)evalChange.ChangeTypeId) {
                case ChangeType.Calendar_Details: {
                    var recentlyUnassigned = FindRecentlyUnassignedCalendar(unfinishedChanges, evalChange.EntityId);
                    var stillAssigned = CheckCalendarAssignment(componentId, evalChange.EntityId);
                    return recentlyUnassigned || stillAssigned;
                }
                case ChangeType.ComponentTimeProfile_TimeZones: {
                    var recentlyUnassigned = FindRecentlyUnassignedComponentTimeProfile(unfinishedChanges, evalChange.EntityId);
                    var stillAssigned = CheckComponentTimeProfileAssignment(componentId, evalChange.EntityId);
                    return recentlyUnassigned || stillAssigned;
                }
                default:
                    return true;
            }
        }

        /// <summary>
        /// Checks the current database state through the cached medium, not the change history.
        /// </summary>
        private bool CheckAccessProfileAssignment(int mediumId, int profileId) {
            return GetMedium(mediumId).AccessProfiles.Any(ap => ap.Id == profileId);
        }

        private bool FindRecentlyUnassignedAccessProfile(IEnumerable<EntityChange> unfinishedChanges, int profileId) {
            return FindRecentlyUnassignedAccessProfiles(unfinishedChanges).Contains(profileId);
        }

        /// <summary>
        /// Collects the profile ids removed from the medium at or after the chosen change, read
        /// from OriginalValue. With the chosen Id 40, a change with Id 45 and OriginalValue "7"
        /// yields 7. A non-numeric value makes int.Parse throw FormatException.
        /// </summary>
        private IList<int> FindRecentlyUnassignedAccessProfiles(IEnumerable<EntityChange> unfinishedChanges) {
            return unfinishedChanges.Where(ch => ch.ChangeTypeId == (int) ChangeType.Medium_AccessProfiles && ch.Id >= entityChange.Id && !string.IsNullOrWhiteSpace(ch.OriginalValue)).Select(ch => int.Parse(ch.OriginalValue)).ToList();
        }

        private bool CheckMediumTimeProfileAssignment(int mediumId, int profileId) {
            return GetMedium(mediumId).AccessProfiles.Any(ap => ap.MediumTimeProfile != null && ap.MediumTimeProfile.Id == profileId);
        }

        /// <summary>
        /// Profiles that count are those now on the medium plus those recently removed from it. The
        /// time profile is kept if one of them had it as the original value of a time-profile
        /// change at or after the chosen change, or if one of them points to it now.
        /// </summary>
        private bool FindRecentlyUnassignedMediumTimeProfile(IList<EntityChange> unfinishedChanges, int profileId, int mediumId) {
            var medium = GetMedium(mediumId);
            var profileIdString = profileId.ToString();
            var apChangesIds = FindRecentlyUnassignedAccessProfiles(unfinishedChanges);
            var relevantAccessProfiles = apChangesIds.Union(medium.AccessProfiles.Select(ap => ap.Id)).ToList();
            // The match is an exact string compare against profileId.ToString(), so an
            // OriginalValue of "012" does not match profile 12.
            return unfinishedChanges.Where(ch => ch.ChangeTypeId == (int)ChangeType.AccessProfile_MediumTimeProfile && ch.Id >= entityChange.Id && !string.IsNullOrWhiteSpace(ch.OriginalValue) && relevantAccessProfiles.Contains(ch.EntityId)).Select(ch => ch.OriginalValue).Any(mtpId => mtpId == profileIdString) || relevantAccessProfiles.Any(apId => GetAccessProfile(apId).MediumTimeProfileId == profileId);
        }

        private bool CheckCalendarAssignment(int componentId, int calendarId) {
            // Only the component's current calendar id is compared; the history is covered by
            // FindRecentlyUnassignedCalendar.
            return GetComponent(componentId).CalendarId == calendarId;
        }

        private bool CheckComponentTimeProfileAssignment(int componentId, int profileId) {
            return GetComponent(componentId).ComponentTimeProfileId == profileId;
        }

        private bool FindRecentlyUnassignedCalendar(IEnumerable<EntityChange> unfinishedChanges, int calendarId) {
            // True when a calendar change on this component, at or after the chosen change, had
            // this calendar as its original value. This means the calendar was swapped out within
            // the range being reverted.
            return unfinishedChanges.Any(ch => ch.ChangeTypeId == (int) ChangeType.Component_Calendar && ch.Id >= entityChange.Id && !string.IsNullOrWhiteSpace(ch.OriginalValue) && (int.Parse(ch.OriginalValue) == calendarId));
        }

        private bool FindRecentlyUnassignedComponentTimeProfile(IEnumerable<EntityChange> unfinishedChanges, int profileId) {
            // Same test as for calendars, applied to component time-profile changes on this
            // component.
            return unfinishedChanges.Any(ch => ch.ChangeTypeId == (int) ChangeType.Component_TimeProfile && ch.Id >= entityChange.Id && !string.IsNullOrWhiteSpace(ch.OriginalValue) && (int.Parse(ch.OriginalValue) == profileId));
        }

        private StandardUseElectronicMedium GetMedium(int mediumId) {
            StandardUseElectronicMedium medium;
            if (!mediaCache.TryGetValue(mediumId, out medium)) {
                // Loads the medium together with its access profiles, because the assignment
                // checks read them straight away.
                medium = mediaManager.GetMediumWithAccessProfiles(mediumId);
                mediaCache[mediumId] = medium;
            }
            return medium;
        }

        private ElectronicComponent GetComponent(int componentId) {
            ElectronicComponent component;
            if (!componentsCache.TryGetValue(componentId, out component)) {
                component = componentsManager.GetElectronicComponent(componentId);
                componentsCache[componentId] = component;
            }
            return component;
        }

        private AccessProfile GetAccessProfile(int id) {
            AccessProfile accessProfile;
            if (!accessProfileCache.TryGetValue(id, out accessProfile)) {
                // Looks first through the profiles of the media already cached, and asks the
                // profile manager only when none matches. Whatever comes back, including null, is
                // cached.
                accessProfile = mediaCache.SelectMany(m => m.Value.AccessProfiles).FirstOrDefault(ap => ap.Id == id);
                accessProfile = accessProfile ?? accessProfileManager.GetAccessProfile(id);
                accessProfileCache[id] = accessProfile;
            }
            return accessProfile;
        }

        public void RevertChanges() {
            // Any flag left by InitializeData stops the revert. This includes the SeaNet path with
            // no chosen change, which sets HasJobNumberResetJobs.
            if (HasRevertedChanges || HasJobNumberResetJobs || TransferInProgress || HasBlockingOperation) {
                // This exception is here just for safety, 
                // a data validation is executed in the RevertPreviewModel or the RevertGroupPreviewModel.
                throw new InvalidOperationException("manipulation with unsupported type of change.");
            }
            // Passes the hash-filtered preview together with the full loaded list.
            jobManager.CancelChanges(changesToRevertPreview, allChangesList);
        }
    }
    
}
