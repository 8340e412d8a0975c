/*
 * Synchronises a locking plan's electronic components with an import XML element.
 * ExecuteNachImport reads the components from XML and marks each one new or existing by matching
 * its CylinderCode against the codes already stored for LockingPlanId. It processes them in
 * batches, each in its own unit of work, so a failing batch is reported and counted while later
 * batches still run. Stored codes missing from the XML then go to NachImportDelete, which removes
 * only components whose status is destroyed. Virtual hooks let derived imports change overwrite,
 * creation, update and deletion, and ComponentsFirmware supplies type-dependent defaults and
 * freepass rules.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Xml.Linq;
using System.Collections;
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Imports;
using ObroRio.EasyAccess.Data.Model.AccessProfiles;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Jobs;
using ObroRio.EasyAccess.Common.Core.Firmware;
using GalleTec.Utility.Core.Collections;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Common;
using ObroRio.EasyAccess.ImportExport.Common.Registers;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.Components;

namespace ObroRio.EasyAccess.ImportExport.Common.Operations.Import
{
    public abstract class ElecComponentOperationBase : ImportOperation
    {
        protected readonly IComponentsFirmware ComponentsFirmware;
        /// <summary>
        /// Batch size passed to GenerateBatches; each batch is loaded, merged and saved in a
        /// separate unit of work and counted as a whole on success or on failure.
        /// </summary>
        protected readonly short ElecCompBatchCapacity = 3;

        protected ElecComponentOperationBase(IOperationRegister register, IImportOperationServiceProvider serviceProvider,
            IComponentsFirmware componentsFirmware) : base(register, serviceProvider)
        {
            // Rejected up front because the new-component, update, calendar and freepass paths all
            // call into the firmware.
            if (componentsFirmware == null)
            {
                throw new ArgumentNullException(nameof(componentsFirmware));
            }
            ComponentsFirmware = componentsFirmware;
        }

        /// <summary>
        /// Blacklists are not supported under the Standard philosophy.
        /// </summary>
        public bool IsBlackListSupported => ServiceProvider.LockingPlanInfo.Philosophy != ObroRio.EasyAccess.Common.Core.Philosophy.Philosophy.Standard;

        public override void ExecuteNachImport(XElement element)
        {
            var elecComponentSerializer = ServiceProvider.SerializerFactory.Resolve<IElectronicComponentXmlSerializer>();
            // Materialised once because the array is enumerated again, for the join and for the
            // removal check after the loop; time profile and calendar names travel with each
            // entity to OnNewComponentInNachImport.
            var elecComponentsFromXml = element.Elements(elecComponentSerializer.ElementName).Select(s
                => new {ElComponent = elecComponentSerializer.ReadEntity(s), TimeProfileName = elecComponentSerializer.ReadComponentTimeProfileName(s), CalendarName = elecComponentSerializer.ReadCalendarName(s)}).ToArray();
            int?[] dbElecComponentsByKeyCode;
            // Existing codes are read untracked in a short-lived unit of work and serve only as a
            // lookup set; the tracked rows are reloaded per batch.
            using (var uow = ServiceProvider.UnitOfWorkFactory.CreateImportUnitOfWork())
            {
                // Cast to int? so that DefaultIfEmpty in the join yields null for an unmatched XML
                // component, which is how isNew is detected.
                dbElecComponentsByKeyCode = uow.Context.ElectronicComponents.AsNoTracking().Where(m => m.LockingplanId == LockingPlanId).Select(m => (int?)m.CylinderCode).ToArray();
            }

            // Left outer join on CylinderCode producing (isNew, entity, timeProfileName,
            // calendarName). Example: XML codes 10 and 11 against stored codes 11 and 12 give
            // (true, 10) and (false, 11), while 12 is left for deletion.
            foreach (var elecCompBatch in elecComponentsFromXml.GroupJoin(dbElecComponentsByKeyCode, ec => (int?) ec.ElComponent.CylinderCode,
                ecdbCode => ecdbCode, (ec, joindata) => new {ec, joindata}).SelectMany(a => a.joindata.DefaultIfEmpty(), (a, j) => new {a, j})
                .Select(a => new {a, isNew = !a.j.HasValue})
                .Select(a => Tuple.Create(a.isNew, a.a.a.ec.ElComponent, a.a.a.ec.TimeProfileName, a.a.a.ec.CalendarName)).ToArray().GenerateBatches(ElecCompBatchCapacity))
            {
                try
                {
                    // Only existing components need their tracked database rows; new ones are
                    // added straight from the XML entity.
                    var elecCompBatchCodes = elecCompBatch.Where(t => !t.Item1).Select(t => t.Item2.CylinderCode).ToArray();
                    using (var uow = ServiceProvider.UnitOfWorkFactory.CreateImportUnitOfWork())
                    {
                        // The query is skipped when a batch holds only new components, and
                        // DoNachImport then gets an empty array.
                        var dbElecComp = elecCompBatchCodes.Any()
                            ? uow.Context.ElectronicComponents.Where(
                                c => c.LockingplanId == LockingPlanId && elecCompBatchCodes.Contains(c.CylinderCode)).ToArray()
                            : new ElectronicComponent[0];

                        DoNachImport(LockingPlanId, elecCompBatch, dbElecComp, uow);

                        // Saving per batch means an exception here fails only this batch, which
                        // the catch counts as failed in full.
                        SaveAndTrackChanges(uow);
                    }

                    // Reached only after a successful save, so Counter never includes a batch that
                    // threw.
                    Counter += elecCompBatch.Count();
                }
                catch (Exception ex)
                {
                    // The exception is not rethrown, so the loop moves on to the next batch.
                    Register.OnFailure(ex);
                    FailedCounter += elecCompBatch.Count();
                }
            }

            // Stored codes that appear nowhere in the XML; with the example above this yields 12.
            var removedComponents = dbElecComponentsByKeyCode.Where(id => id.HasValue && elecComponentsFromXml.All(mx => mx.ElComponent.CylinderCode != id)).ToArray();
            if (removedComponents.Length > 0)
            {
                NachImportDelete(removedComponents);
            }
        }

        private void NachImportDelete(IReadOnlyCollection<int?> deleteComponents)
        {
            try
            {
                List<ElectronicComponent> electronicComponents;
                var failed = 0;
                using (var uow = ServiceProvider.UnitOfWorkFactory.CreateImportUnitOfWork())
                {
                    // Status is loaded for the destroyed check, and access profiles with their
                    // allowed components come along for use by OnDeleteComponentInNachImport
                    // overrides.
                    electronicComponents = uow.Context.ElectronicComponents
                        .Where(ec => ec.LockingplanId == LockingPlanId && deleteComponents.Contains(ec.CylinderCode))
                        .Include(ec => ec.AllowedAccessProfiles.Select(ap => ap.AllowedComponents))
                        .Include(ec => ec.Status)
                        .ToList();
                    foreach (var component in electronicComponents)
                    {
                        // A component not marked destroyed is kept and counted as failed rather
                        // than removed.
                        if (component.Status?.ImportKey != ComponentStatus.DestroyedImportKey)
                        {
                            Register.Warn("Component with CylinderCode:{0} is not set to 'destroyed'", component.CylinderCode);
                            failed++;
                            continue;
                        }

                        // Runs before Remove so dependent rows are cleared or detached in the same
                        // unit of work.
                        OnDeleteComponentInNachImport(uow, component);

                        uow.Context.ElectronicComponents.Remove(component);
                    }

                    // One save covers every removal and hook change; if it throws, the catch
                    // counts all requested codes as failed.
                    SaveAndTrackChanges(uow);
                }

                // Assigned rather than added. Example: 5 components loaded, 2 not destroyed, gives
                // DeleteCounter 3 and FailedDeleteCounter 2.
                DeleteCounter = electronicComponents.Count - failed;
                FailedDeleteCounter = failed;
            }
            catch (Exception ex)
            {
                Register.OnFailure(ex);
                FailedDeleteCounter += deleteComponents.Count;
            }
        }

        /// <summary>
        /// Applies one batch: new entities are attached as added, and existing ones are merged into
        /// their tracked database rows.
        /// </summary>
        private void DoNachImport(int id, IEnumerable<Tuple<bool, ElectronicComponent, string, string>> elecCompBatch,
            ElectronicComponent[] dbElecComp, IImportUnitOfWork uow)
        {
            foreach (var elComponent in elecCompBatch)
            {
                var elecComponent = elComponent.Item2;
                if (elComponent.Item1)
                {
                    elecComponent.LockingplanId = id;
                    uow.SetEntityState(elecComponent, EntityState.Added);
                    // Defaults depend on the plan's philosophy and run before the hook so the hook
                    // sees a fully initialised component.
                    ComponentsFirmware.SetElectronicComponentDefaults(elecComponent, ServiceProvider.LockingPlanInfo.PhilosophyId);
                    OnNewComponentInNachImport(elecComponent, elComponent.Item3, elComponent.Item4, uow);
                }
                else
                {
                    // Single throws when zero or several rows share the code; that exception fails
                    // the whole batch in ExecuteNachImport.
                    var dbElComp = dbElecComp.Single(m => m.CylinderCode == elecComponent.CylinderCode);
                    // A false result leaves firmware functions and the update hook untouched for
                    // that component.
                    if (ElectronicComponentOverwrite(dbElComp, elecComponent, uow))
                    {
                        ComponentsFirmware.SetElectronicComponentFunctions(dbElComp, ServiceProvider.LockingPlanInfo.PhilosophyId);
                        OnUpdateComponentInNachImport(dbElComp);
                    }
                }
            }
        }

        /// <summary>
        /// Copies the XML values onto the tracked row and returns true; overrides can return false
        /// to skip the follow-up steps in DoNachImport.
        /// </summary>
        protected virtual bool ElectronicComponentOverwrite(ElectronicComponent dbElecComponent, ElectronicComponent elecComponent,
            IImportUnitOfWork uow)
        {
            dbElecComponent.TypeId = elecComponent.TypeId;
            dbElecComponent.SwVersion = elecComponent.SwVersion;
            dbElecComponent.ArticleNumber = elecComponent.ArticleNumber;
            dbElecComponent.KeyCodeMax = elecComponent.KeyCodeMax;
            dbElecComponent.ModelId = elecComponent.ModelId;
            dbElecComponent.MountingTypeId = elecComponent.MountingTypeId;
            dbElecComponent.SwConfigId = elecComponent.SwConfigId;
            dbElecComponent.BatchNumber = elecComponent.BatchNumber;
            dbElecComponent.Count = elecComponent.Count;
            dbElecComponent.Description1 = elecComponent.Description1;
            dbElecComponent.Description2 = elecComponent.Description2;

            return true;
        }

        protected virtual void OnNewComponentInNachImport(ElectronicComponent elecComponent, string timeProfileName, string calendarName, IImportUnitOfWork uow)
        { }

        protected virtual void OnUpdateComponentInNachImport(ElectronicComponent updElecComponent)
        {
            updElecComponent.TransactionLimit = updElecComponent.MaxTransactionLimit;
            // The current mode and profile are passed as arguments before ResolveFreepass resets
            // them, so the component's own values are revalidated against its possibly changed
            // type and software version.
            ResolveFreepass(updElecComponent, updElecComponent.FreepassModeId, updElecComponent.ComponentTimeProfileId);
            if (!IsCalendarEnabled(updElecComponent)) updElecComponent.CalendarId = null;
        }

        protected virtual void OnDeleteComponentInNachImport(IImportUnitOfWork uow, ElectronicComponent component)
        {
            // Rows in both tables that point at the component are bulk deleted so nothing refers
            // to it once it is removed.
            uow.BulkDelete(uow.Context.JobTransfers.Where(jt => jt.ElectronicComponentId == component.Id));
            uow.BulkDelete(uow.Context.EntityChanges.Where(jt => jt.ElectronicComponentId == component.Id));

            foreach (var entryPoint in uow.Context.EntryPoints.Where(ep => ep.ElectronicComponentId == component.Id))
            {
                // Entry points are kept but detached from the component; the change is saved with
                // the caller's save.
                entryPoint.ElectronicComponentId = null;
            }
        }

        protected bool IsCalendarEnabled(ElectronicComponent component) { return ComponentsFirmware.CalendarEnabled(component.TypeId); }

        /// <summary>
        /// Starts from Permanent with no time profile, then keeps only what the firmware allows for
        /// this type and software version. Example: requested Time with profile 7 and Time
        /// available gives Time with profile 7 and dates kept; with only Permanent available it
        /// gives Permanent, no profile, and cleared start and end dates.
        /// </summary>
        protected void ResolveFreepass(ElectronicComponent component, int freepassModeId, int? timeProfileId)
        {
            var defaultFreepass = FreepassMode.Permanent;
            component.FreepassModeId = defaultFreepass;
            component.ComponentTimeProfileId = null;

            var availableFreepass = ComponentsFirmware.AvailableFreepassModeValues(component.TypeId, component.SwVersion);

            // ResolveFreepassType
            if (timeProfileId.HasValue)
            {
                if (availableFreepass.Contains(FreepassMode.Time) || availableFreepass.Contains(FreepassMode.MediumTime))
                {
                    component.ComponentTimeProfileId = timeProfileId;
                }
            }

            // A requested mode the firmware does not list leaves the Permanent default in place.
            if (availableFreepass.Contains(freepassModeId)) component.FreepassModeId = freepassModeId;

            // ResolveStartDateFreepass
            if (availableFreepass.Contains(FreepassMode.Time) || availableFreepass.Contains(FreepassMode.MediumTime))
            {
                return;
            }

            // Without any time-based mode the start and end dates have no meaning, so both are
            // cleared.
            component.StartDate.IsActive = null;
            component.StartDate.Date = null;
            component.EndDate.IsActive = null;
            component.EndDate.Date = null;
        }

        /// <summary>
        /// Uses the same Time or MediumTime test that ResolveFreepass applies before keeping a time
        /// profile.
        /// </summary>
        protected bool IsTimeProfileEnabled(ElectronicComponent component)
        {
            var availableFreepass = ComponentsFirmware.AvailableFreepassModeValues(component.TypeId, component.SwVersion);
            return availableFreepass.Contains(FreepassMode.Time) || availableFreepass.Contains(FreepassMode.MediumTime);
        }

        protected Dictionary<int, IEnumerable<int>> ProcessBlackList(XElement element)
        {
            var serializer = ServiceProvider.SerializerFactory.Resolve<IBlackListXmlSerializer>();
            var blackListElement = element.Element(serializer.CollectionElementName);
            // A missing blacklist element gives an empty dictionary instead of null.
            return blackListElement != null ? serializer.ReadBlackList(blackListElement) : new Dictionary<int, IEnumerable<int>>();
        }
    }
}
