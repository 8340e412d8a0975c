/*
 * Imports the electronic components of a lockingplan from XML. Execute first loads the
 * lockingplan's calendars and time profiles untracked. It then reads each component element,
 * applies firmware defaults, caps the transaction limit, and links a calendar and time profile by
 * name. The collected entities are bulk-inserted in one unit of work. ExecuteUpgrade sets a flag
 * before running the base upgrade. That flag lets overwrites proceed for a component with the same
 * or an old batch number, and marks updated components as in construction with no time profile.
 */
using ObroRio.EasyAccess.Common.Core.Firmware;
using ObroRio.EasyAccess.Data.Model.Calendars;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;
using ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Common;
using ObroRio.EasyAccess.ImportExport.Common.Registers;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.Components;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Xml.Linq;


namespace ObroRio.EasyAccess.ImportExport.Common.Operations.Import.FocusPro
{
    /// <summary>
    /// Import operation for <see cref="ElectronicComponent"/> instances of a focus pro lockingplan.
    /// </summary>
    public class ElectronicComponentOperation : ElecComponentOperationBase
    {
        #region Fields

        /// <summary>
        /// Set by ExecuteUpgrade before the base upgrade runs, so the overwrite and update hooks it
        /// triggers can tell an upgrade from other imports.
        /// </summary>
        private bool isUpgrade;

        #endregion

        #region CTOR

        /// <summary>
        /// Initializes a new instance of the electronic component operation.
        /// </summary>
        public ElectronicComponentOperation(IOperationRegister register, IImportOperationServiceProvider serviceProvider, IComponentsFirmware componentsFirmware)
            : base(register, serviceProvider, componentsFirmware)
        {
        }

        #endregion

        #region Overrides of ImportOperation


        /// <inheritdoc />
        public override void Execute(XElement element)
        {
            IElectronicComponentXmlSerializer serializer = ServiceProvider.SerializerFactory.Resolve<IElectronicComponentXmlSerializer>();

            List<Calendar> calendars;
            List<ComponentTimeProfile> timeProfiles;
            try
            {
                // Loading "already imported calendars and time profiles" from the database,
                // since we need these entities for the ResolveReference step in deserilization
                using (var uow = ServiceProvider.UnitOfWorkFactory.CreateImportUnitOfWork())
                {
                    // Both lists are materialized before the unit of work is disposed and are only
                    // searched by name to obtain Ids.
                    calendars = uow.Context.Calendars.AsNoTracking().Where(c => c.LockingplanId == LockingPlanId).ToList();
                    timeProfiles = uow.Context.ComponentTimeProfiles.AsNoTracking().Where(c => c.LockingplanId == LockingPlanId).ToList();
                }
            }
            catch (Exception ex)
            {
                // If loading fails, empty lists let the import go on: every calendar and time
                // profile lookup then yields null, so no calendar or time profile is linked.
                calendars = new List<Calendar>();
                timeProfiles = new List<ComponentTimeProfile>();
                Register.OnFailure(ex);
            }

            List<ElectronicComponent> components = new List<ElectronicComponent>();
            foreach (var xElement in element.Elements(serializer.ElementName))
            {
                try
                {
                    // LockingplanId is assigned before the firmware defaults are applied, and the
                    // defaults run before the limit check and the calendar and time profile checks
                    // that follow.
                    var entity = serializer.ReadEntity(xElement);
                    entity.LockingplanId = LockingPlanId;

                    ComponentsFirmware.SetElectronicComponentDefaults(entity, ServiceProvider.LockingPlanInfo.PhilosophyId);

                    int? transactionLimit = entity.TransactionLimit;
                    int? maxTransactionLimit = entity.MaxTransactionLimit;
                    // Caps the limit at the maximum, e.g. 1200 with a maximum of 1000 becomes
                    // 1000; if either value is null the limit is left as read.
                    if (transactionLimit > maxTransactionLimit && transactionLimit.HasValue && maxTransactionLimit.HasValue)
                    {
                        entity.TransactionLimit = entity.MaxTransactionLimit;
                    }

                    if (IsCalendarEnabled(entity))
                    {
                        string calendarName = serializer.ReadCalendarName(xElement);
                        // Matching is by exact name and takes the first hit; an unknown or missing
                        // name gives null, and ResolveCalendar then leaves CalendarId unchanged.
                        Calendar calendar = calendars.FirstOrDefault(c => c.Name == calendarName);
                        ResolveCalendar(entity, calendar);
                    }

                    if (IsTimeProfileEnabled(entity))
                    {
                        string timeProfileName = serializer.ReadComponentTimeProfileName(xElement);
                        ComponentTimeProfile timeProfile = timeProfiles.FirstOrDefault(t => t.Name == timeProfileName);
                        // The mode read from XML is passed in because ResolveFreepass first resets
                        // the entity's mode to None.
                        ResolveFreepass(entity, entity.FreepassModeId, timeProfile);
                    }
                    components.Add(entity);
                }
                catch (Exception ex)
                {
                    // A failing element is counted and skipped; the remaining elements are still
                    // read.
                    Register.OnFailure(ex);
                    FailedCounter++;
                }
            }

            // All collected components go in one bulk insert; if it or the save fails, the whole
            // batch is counted as failed and Counter is not raised.
            using (var uow = ServiceProvider.UnitOfWorkFactory.CreateImportUnitOfWork())
            {
                try
                {
                    uow.BulkInsert(components);
                    uow.SaveChanges();
                    Counter += components.Count;
                }
                catch (Exception ex)
                {
                    Register.OnFailure(ex);
                    FailedCounter += components.Count;
                }
            }
        }

        /// <inheritdoc />
        public override void ExecuteUpgrade(XElement element)
        {
            // The flag must be set before the base upgrade, which invokes the overridden hooks
            // below.
            isUpgrade = true;
            base.ExecuteUpgrade(element);
        }

        #endregion

        #region Overrides of ElecComponentOperationBase

        /// <inheritdoc />
        protected override void OnNewComponentInNachImport(ElectronicComponent elecComponent, string timeProfileName, string calendarName, Data.DataLayer.UnitOfWorks.Imports.IImportUnitOfWork uow)
        {
            // Uses the base overload that takes the already set time profile Id, not the
            // name-based lookup used in Execute.
            base.ResolveFreepass(elecComponent, elecComponent.FreepassModeId, elecComponent.ComponentTimeProfileId);
        }

        /// <inheritdoc />
        protected override bool ElectronicComponentOverwrite(ElectronicComponent dbElecComponent, ElectronicComponent elecComponent, Data.DataLayer.UnitOfWorks.Imports.IImportUnitOfWork uow)
        {
            // no overwrite old focus pro component
            if (dbElecComponent.OldBatchNumbers.Contains(elecComponent.BatchNumber) || dbElecComponent.BatchNumber == elecComponent.BatchNumber)
            {
                // A component whose batch number is already known is kept as stored, except during
                // an upgrade.
                if (!isUpgrade)
                    return false;
            }

            // no overwrite with later cmc
            var latestCMC = uow.Context.InitializationMediaResults
                .Where(r => r.CylinderCode == elecComponent.CylinderCode)
                .OrderByDescending(r => r.DateTime)
                .FirstOrDefault();

            // If the cylinder received an initialization media result after the lockingplan was
            // exported, the stored component is newer and is not overwritten; with no result at
            // all the overwrite goes ahead.
            if (latestCMC != null && latestCMC.DateTime > ServiceProvider.LockingPlanInfo.ExportTimestamp)
                return false;

            // add batch number to old batch
            if (dbElecComponent.BatchNumber != elecComponent.BatchNumber)
                dbElecComponent.OldBatchNumbers = dbElecComponent.OldBatchNumbers.Concat(new[] { elecComponent.BatchNumber }).ToList();

            // replace batch number!
            ComponentsFirmware.ReplaceFocusProComponent(dbElecComponent, elecComponent);
            // Replacing the component's firmware data requires a full job to be written to the
            // cylinder.
            Register.SetFullJobRequired();

            // The base class makes the final decision and may still refuse the overwrite.
            return base.ElectronicComponentOverwrite(dbElecComponent, elecComponent, uow);
        }

        /// <inheritdoc />
        protected override void OnUpdateComponentInNachImport(ElectronicComponent updElecComponent)
        {
            base.OnUpdateComponentInNachImport(updElecComponent);
            if (isUpgrade)
            {
                // Runs after the base update, so these values win over whatever the base set.
                updElecComponent.FunctionalStatusId = ComponentFunctionalStatus.InConstruction;
                updElecComponent.ComponentTimeProfileId = null;
            }
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// The requested freepass mode is kept only if the firmware offers it for this type and
        /// software version; otherwise the component falls back to None. The time
        /// profile is linked whenever a period mode is offered, whatever mode ends up chosen.
        /// </summary>
        void ResolveFreepass(ElectronicComponent component, int freepassModeId, ComponentTimeProfile timeProfile)
        {
            // Resetting first means a requested mode that the firmware doesn't offer ends as None,
            // e.g. requested mode 3 with available values {0, 1} stays None.
            component.FreepassModeId = FreepassMode.None;
            int[] freePassModeValues = ComponentsFirmware.AvailableFreepassModeValues(component.TypeId, component.SwVersion);

            if (timeProfile !=  null)
            {
                if (freePassModeValues.Contains(FreepassMode.Time) ||
                    freePassModeValues.Contains(FreepassMode.MediumTime))
                {
                    // Linked independent of the requested mode, so a component falling back to
                    // None can still carry a time profile.
                    component.ComponentTimeProfileId = timeProfile.Id;
                }
            }

            // The requested mode is kept only when it appears among the available values.
            if (freePassModeValues.Contains(freepassModeId))
            {
                component.FreepassModeId = freepassModeId;
            }
            if (freePassModeValues.Contains(FreepassMode.Time) ||
                freePassModeValues.Contains(FreepassMode.MediumTime))
            {
                // When a period mode exists, the start and end dates are kept as imported.
                return;
            }

            // reset period flags, because no period exists
            component.StartDate.IsActive = null;
            component.StartDate.Date = null;
            component.EndDate.IsActive = null;
            component.EndDate.Date = null;
        }

        void ResolveCalendar(ElectronicComponent component, Calendar calendar)
        {
            // Types without calendar support keep their current CalendarId even if a calendar name
            // was found.
            if (!ComponentsFirmware.CalendarEnabled(component.TypeId))
                return;

            if (calendar != null)
                component.CalendarId = calendar.Id;
        }

        #endregion
    }
}
