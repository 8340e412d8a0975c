/*
 * Imports electronic components from an XML element into the current locking plan, and applies the
 * incremental (Nach) import hooks for new, updated and deleted components. Execute parses each
 * component and gives it its own access profile. It forces the functional status to Programmed,
 * attaches blacklisted media, and resolves time profile, calendar and freepass settings. It then
 * clamps SeaNet logging values and saves, using one unit of work per component. The Nach hooks
 * rely on four fields that ExecuteNachImport sets up before delegating to the base pass and drains
 * afterwards. Names of time profiles and calendars not yet in the database are handed to
 * SharedData by name together with component ids.
 */
namespace ObroRio.EasyAccess.ImportExport.Common.Operations.Import.StandardAndFocus
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Data.Entity;
    using System.Linq;
    using System.Xml.Linq;
    using ObroRio.EasyAccess.Common.Core.Firmware;
    using ObroRio.EasyAccess.Common.Core.Philosophy;
    using Data.DataLayer.UnitOfWorks.Imports;
    using Data.Model.AccessProfiles;
    using Data.Model.Components;
    using Data.Model.Extensions;
    using Data.Model.Media;
    using Registers;
    using Serializers.Components;
    using Common;

    public class ElecComponentOperation : ElecComponentOperationBase
    {
        /// <summary>
        /// Time profile names that had no database match during the Nach pass, each mapped to the
        /// components that named it; null until ExecuteNachImport first runs.
        /// </summary>
        private Dictionary<string, IList<ElectronicComponent>> assignedComponentTimeProfiles;
        /// <summary>
        /// Calendar names that had no database match during the Nach pass, mapped to the components
        /// that referenced them; filled and drained like the time profile map.
        /// </summary>
        private Dictionary<string, IList<ElectronicComponent>> assignedComponentCalendars;
        /// <summary>
        /// Cylinder code paired with the access profile created for each new component in the Nach
        /// pass; the profile's Id is read only after the base pass returns.
        /// </summary>
        private List<Tuple<int, AccessProfile>> newAddedComponents;
        /// <summary>
        /// Blacklist built from the element when ExecuteNachImport starts and cleared right after
        /// the base pass, so the new-component hook can read it.
        /// </summary>
        private Dictionary<int, IEnumerable<int>> nachImportBlackList;

        public ElecComponentOperation(IOperationRegister register, IImportOperationServiceProvider serviceProvider, IComponentsFirmware componentsFirmware)
            : base(register, serviceProvider, componentsFirmware)
        {
        }

        public override void Execute(XElement element)
        {
            var serializer = ServiceProvider.SerializerFactory.Resolve<IElectronicComponentXmlSerializer>();
            var lockingPlan = ServiceProvider.LockingPlanInfo;
            // Parsed once for the whole element; keys are cylinder codes and values are medium
            // codes looked up per component in ResolveBlackList.
            var blackList = ProcessBlackList(element);

            foreach (var componentElement in element.Elements(serializer.ElementName))
            {
                // Each component gets its own unit of work, so a failing component is logged and
                // counted while earlier saves stay and the loop goes on.
                using (var uow = ServiceProvider.UnitOfWorkFactory.CreateImportUnitOfWork())
                {
                    try
                    {
                        var component = serializer.ReadEntity(componentElement);
                        component.LockingplanId = LockingPlanId;

                        // Any imported status other than Programmed is overwritten, with a warning
                        // that names the cylinder code and the rejected id.
                        if (component.FunctionalStatusId != ComponentFunctionalStatus.Programmed)
                        {
                            Register.Warn(
                                "RKM Import: Component F-Status set to Programmed. (SC:'{0}', Unsupported status ID:'{1}')",
                                component.CylinderCode,
                                component.FunctionalStatusId);
                            component.FunctionalStatusId = ComponentFunctionalStatus.Programmed;
                        }

                        // The profile lists the component in AllowedComponents, so both entities
                        // are added and saved together further down.
                        var accessProfile = CreateAccessProfile(component);

                        ResolveBlackList(blackList, component, uow, lockingPlan.Id);

                        // Yields 0 when the element has no time profile name or no profile of that
                        // name exists in this plan.
                        var timeProfileId = ReadTimeProfileId(serializer, componentElement, uow, lockingPlan);
                        ComponentsFirmware.SetElectronicComponentDefaults(
                            component, ServiceProvider.LockingPlanInfo.PhilosophyId);

                        // A profile id of 0 is passed as null, so a component with an unknown or
                        // missing profile name gets no profile for freepass.
                        ResolveFreepass(
                            component,
                            component.FreepassModeId,
                            timeProfileId == 0 ? (int?)null : timeProfileId);

                        ResolveCalendar(component, serializer, componentElement, uow, lockingPlan);
                        ResolveSeaNetCapabilities(component);

                        // Counter rises only after SaveChanges succeeds; an exception from any
                        // earlier step skips the save for this component.
                        uow.SetEntityState(component, EntityState.Added);
                        uow.SetEntityState(accessProfile, EntityState.Added);
                        uow.SaveChanges();
                        ++Counter;
                    }
                    catch (Exception exception)
                    {
                        // The unit of work is disposed by the using block without saving, so
                        // nothing from this component is written.
                        Register.OnFailure(exception);
                        ++FailedCounter;
                    }
                }
            }
        }

        private void ResolveSeaNetCapabilities(ElectronicComponent component)
        {
            var lockingPlanInfo = ServiceProvider.LockingPlanInfo;

            // Only networked Standard plans get their logging values clamped. All other
            // plans keep the imported values.
            if (lockingPlanInfo.Philosophy != Philosophy.Standard || !lockingPlanInfo.IsSeaNet)
            {
                return;
            }

            // The minimum is a static firmware constant, while the maximum is computed for this
            // specific component.
            var minTranscationLog = ObroRio.EasyAccess.Common.Core.Firmware.ComponentsFirmware.MinTransactionLog;
            var maxTransactionLog = ComponentsFirmware.MaxTransactionLogCount(component);

            // A component without the logging function always ends with LogTransactions false; its
            // count is left untouched.
            if (component.HasLogTransactionsFunction)
            {
                if (component.LogTransactions)
                {
                    // The maximum is checked before the minimum, so if a minimum ever exceeded the
                    // maximum the minimum would win. For example, with a maximum of 1000, an
                    // imported 5000 becomes 1000.
                    if (component.LogTransactionsCount > maxTransactionLog)
                    {
                        Register.Warn(
                            "SeaNet: LogTransactionsCount value is above the max. limit[{0}] and therefore is changing to {0}.",
                            maxTransactionLog);

                        component.LogTransactionsCount = maxTransactionLog;
                    }

                    if (component.LogTransactionsCount < minTranscationLog)
                    {
                        Register.Warn(
                            "SeaNet: LogTransactionsCount value is below the min. limit[{0}] and therefore is changing to {0}.",
                            minTranscationLog);

                        component.LogTransactionsCount = minTranscationLog;
                    }
                }
            }
            else
            {
                component.LogTransactions = false;
            }

            var minBattryLog = ObroRio.EasyAccess.Common.Core.Firmware.ComponentsFirmware.MinBatteryLog;
            var maxBattryLog = ComponentsFirmware.MaxBatteryLogCount(component);

            // Battery logging follows the same rule: turned off when unsupported, otherwise
            // clamped to the firmware limits.
            if (component.HasLogBatteryStatusFunction)
            {
                if (component.LogBatteryStatus)
                {
                    if (component.LogBatteryStatusCount > maxBattryLog)
                    {
                        Register.Warn(
                            "SeaNet: LogBatteryStatusCount value is above the max. limit[{0}] and therefore is changing to {0}.",
                            maxBattryLog);

                        component.LogBatteryStatusCount = maxBattryLog;
                    }

                    if (component.LogBatteryStatusCount < minBattryLog)
                    {
                        Register.Warn(
                            "SeaNet: LogBatteryStatusCount value is below the min. limit[{0}] and therefore is changing to {0}.",
                            minBattryLog);

                        component.LogBatteryStatusCount = minBattryLog;
                    }
                }
            }
            else
            {
                component.LogBatteryStatus = false;
            }

            // This can only clear AllowAccessOnError, never set it, when the firmware version and
            // config do not allow it.
            if (!ComponentsFirmware.AllowAccessOnError(component.SwVersion, component.SwConfigId))
            {
                component.AllowAccessOnError = false;
            }
        }

        /// <summary>
        /// Looks up the named time profile in this locking plan without tracking. It returns its
        /// id, or 0 for an empty name or no match, and takes the first when several share a name.
        /// </summary>
        private static int ReadTimeProfileId(IElectronicComponentXmlSerializer electronicComponentSerializer,
            XElement componentElement, IImportUnitOfWork uow, ILockingPlanInfo lockingPlan)
        {
            var timeProfileName = electronicComponentSerializer.ReadComponentTimeProfileName(componentElement);

            if (!string.IsNullOrEmpty(timeProfileName))
            {
                return
                    uow.Context.ComponentTimeProfiles.AsNoTracking()
                        .Where(
                            c => c.Name == timeProfileName &&
                            c.LockingplanId == lockingPlan.Id)
                        .Select(tp => tp.Id)
                        .FirstOrDefault();
            }

            return 0;
        }

        /// <summary>
        /// Only calendar-enabled components are considered. An empty or unknown calendar name
        /// leaves CalendarId as it was read from the element.
        /// </summary>
        private void ResolveCalendar(ElectronicComponent component,
            IElectronicComponentXmlSerializer electronicComponentSerializer, XElement componentElement,
            IImportUnitOfWork uow, ILockingPlanInfo lockingPlan)
        {
            if (IsCalendarEnabled(component))
            {
                var calendarName = electronicComponentSerializer.ReadCalendarName(componentElement);

                var calendarId = string.IsNullOrEmpty(calendarName)
                    ? 0
                    : uow.Context.Calendars.AsNoTracking()
                        .Where(c => c.Name == calendarName && c.LockingplanId == lockingPlan.Id)
                        .Select(tp => tp.Id)
                        .FirstOrDefault();

                if (calendarId > 0)
                {
                    component.CalendarId = calendarId;
                }
            }
        }

        /// <summary>
        /// Does nothing when blacklists are unsupported or the cylinder code has no entry.
        /// Otherwise it replaces DeniedMedia with the plan's electronic media whose codes are
        /// listed. The query is tracked, so these media belong to the given unit of work.
        /// </summary>
        private void ResolveBlackList(Dictionary<int, IEnumerable<int>> blackList, ElectronicComponent component, IImportUnitOfWork uow, int lockingPlanId)
        {
            if (IsBlackListSupported)
            {
                IEnumerable<int> blackListedMedia;
                if (blackList.TryGetValue(component.CylinderCode, out blackListedMedia))
                {
                    component.DeniedMedia = uow.Context.Media.OfType<ElectronicMediumBase>()
                        .Where(m => m.LockingplanId == lockingPlanId &&
                                    blackListedMedia.ToList().Contains(m.MediumCode)).ToList();
                }
            }
        }

        /// <summary>
        /// The profile is owned by the component, allows only that component, starts with no media,
        /// and is valid from the minimum to the maximum date.
        /// </summary>
        private AccessProfile CreateAccessProfile(ElectronicComponent component)
        {
            return new AccessProfile
            {
                Name = "ComponentAP_" + component.CylinderCode,
                LockingplanId = LockingPlanId,
                OwnerTypeId = AccessProfileOwnerType.Component,
                AllowedComponents = new Collection<ElectronicComponent> { component },
                AssignedMedia = new Collection<StandardUseElectronicMedium>(),
                StartDate = ActivableDateExtensions.CreateMin(false),
                EndDate = ActivableDateExtensions.CreateMax(false)
            };
        }

        /// <summary>
        /// The collections are rebuilt on each call, so state from an earlier Nach import does not
        /// leak into this one.
        /// </summary>
        public override void ExecuteNachImport(XElement element)
        {
            assignedComponentTimeProfiles = new Dictionary<string, IList<ElectronicComponent>>();
            assignedComponentCalendars = new Dictionary<string, IList<ElectronicComponent>>();
            newAddedComponents = new List<Tuple<int, AccessProfile>>();
            nachImportBlackList = ProcessBlackList(element);

            base.ExecuteNachImport(element);

            nachImportBlackList.Clear();

            // Publishes each new component's cylinder code with the id of its generated access
            // profile.
            ServiceProvider.SharedData.AddNewComponentIds(
                newAddedComponents.Select(c => Tuple.Create(c.Item1, c.Item2.Id)).ToArray());

            newAddedComponents.Clear();

            foreach (var assignedComponentTimeProfile in assignedComponentTimeProfiles.Keys)
            {
                // Components whose Id is not positive are skipped, so only ids above zero are
                // linked to the pending time profile name.
                var componentIds = assignedComponentTimeProfiles[assignedComponentTimeProfile]
                    .Where(c => c.Id > 0).Select(ap => ap.Id).ToArray();
                ServiceProvider.SharedData.AddComponentIdToTimeProfile(assignedComponentTimeProfile,
                    componentIds);
            }

            assignedComponentTimeProfiles.Clear();

            foreach (var assignedComponentCalendar in assignedComponentCalendars.Keys)
            {
                // Same as for time profiles: only components with a positive Id are linked to the
                // pending calendar name.
                var componentIds = assignedComponentCalendars[assignedComponentCalendar]
                    .Where(c => c.Id > 0).Select(ap => ap.Id).ToArray();
                ServiceProvider.SharedData.AddComponentIdToCalendar(assignedComponentCalendar,
                    componentIds);
            }

            assignedComponentCalendars.Clear();
        }

        /// <summary>
        /// Applies the same status, blacklist, freepass and SeaNet rules as Execute. Time profiles
        /// and calendars that are not found are queued by name instead of being dropped.
        /// </summary>
        protected override void OnNewComponentInNachImport(ElectronicComponent elecComponent, string timeProfileName, string calendarName, IImportUnitOfWork uow)
        {
            var accessProfile = CreateAccessProfile(elecComponent);
            uow.SetEntityState(accessProfile, EntityState.Added);
            newAddedComponents.Add(Tuple.Create(elecComponent.CylinderCode, accessProfile));

            if (elecComponent.FunctionalStatusId != ComponentFunctionalStatus.Programmed)
            {
                Register.Warn(
                    "RKM Import: Component F-Status set to Programmed. (SC:'{0}', Unsupported status ID:'{1}')",
                    elecComponent.CylinderCode,
                    elecComponent.FunctionalStatusId);
                elecComponent.FunctionalStatusId = ComponentFunctionalStatus.Programmed;
            }

            ResolveBlackList(nachImportBlackList, elecComponent, uow, LockingPlanId);

            // Blank names and components without the time profile feature skip the lookup and keep
            // their current ComponentTimeProfileId.
            if (!string.IsNullOrWhiteSpace(timeProfileName) && IsTimeProfileEnabled(elecComponent))
            {
                // DefaultIfEmpty makes a missing profile come out as null. Unlike
                // ReadTimeProfileId, SingleOrDefault throws if two profiles in the plan share the
                // name.
                var foundTimeProfileId = uow.Context.ComponentTimeProfiles.AsNoTracking()
                    .Where(p => p.LockingplanId == LockingPlanId && p.Name == timeProfileName)
                    .DefaultIfEmpty()
                    .Select(p => p == null ? (int?)null : p.Id).SingleOrDefault();

                if (foundTimeProfileId != null)
                {
                    elecComponent.ComponentTimeProfileId = foundTimeProfileId.Value;
                }
                else
                {
                    // Not in the database yet: the component is queued under the name so
                    // ExecuteNachImport can pass it on once ids are known.
                    if (!assignedComponentTimeProfiles.ContainsKey(timeProfileName))
                    {
                        assignedComponentTimeProfiles[timeProfileName] = new List<ElectronicComponent>();
                    }

                    assignedComponentTimeProfiles[timeProfileName].Add(elecComponent);
                }
            }

            if (!string.IsNullOrWhiteSpace(calendarName) && IsCalendarEnabled(elecComponent))
            {
                // Same lookup pattern as for time profiles: null when absent, and an exception on
                // duplicate calendar names in the plan.
                var foundCalendarId = uow.Context.Calendars.AsNoTracking()
                    .Where(c => c.LockingplanId == LockingPlanId && c.Name == calendarName)
                    .DefaultIfEmpty()
                    .Select(c => c == null ? (int?)null : c.Id).SingleOrDefault();

                if (foundCalendarId != null)
                {
                    elecComponent.CalendarId = foundCalendarId.Value;
                }
                else
                {
                    if (!assignedComponentCalendars.ContainsKey(calendarName))
                    {
                        assignedComponentCalendars[calendarName] = new List<ElectronicComponent>();
                    }

                    assignedComponentCalendars[calendarName].Add(elecComponent);
                }
            }

            // Freepass uses whatever ComponentTimeProfileId the component has now, which is
            // unchanged when the profile was queued rather than found.
            ResolveFreepass(elecComponent, elecComponent.FreepassModeId, elecComponent.ComponentTimeProfileId);
            ResolveSeaNetCapabilities(elecComponent);
        }

        protected override void OnUpdateComponentInNachImport(
            ElectronicComponent updElecComponent)
        {
            // Base update logic runs first, so the SeaNet clamping applies to the values the base
            // left on the component.
            base.OnUpdateComponentInNachImport(updElecComponent);
            ResolveSeaNetCapabilities(updElecComponent);
        }

        protected override void OnDeleteComponentInNachImport(
            IImportUnitOfWork uow, ElectronicComponent component)
        {
            // Before the base delete, bulk-deletes this component's access profiles whose owner
            // type id is 2 and that allow exactly one component.
            uow.BulkDelete(
                component.AllowedAccessProfiles.Where(
                    ap => ap.OwnerTypeId == 2 && ap.AllowedComponents.Count == 1));

            base.OnDeleteComponentInNachImport(uow, component);
        }

        protected override bool ElectronicComponentOverwrite(
            ElectronicComponent dbElecComponent, ElectronicComponent elecComponent, IImportUnitOfWork uow)
        {
            // The base overwrite always runs; after that, only Standard plans also copy
            // CylinderCodeListOnMedium onto the stored component.
            base.ElectronicComponentOverwrite(dbElecComponent, elecComponent, uow);

            // Only Standard copies the cylinder code list held on media. The overwrite is
            // reported as done in every case.
            if (ServiceProvider.LockingPlanInfo.Philosophy != Philosophy.Standard)
            {
                return true;
            }

            dbElecComponent.CylinderCodeListOnMedium = elecComponent.CylinderCodeListOnMedium;
            return true;
        }
    }
}
