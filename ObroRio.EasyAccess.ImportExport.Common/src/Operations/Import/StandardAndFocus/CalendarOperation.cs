/*
 * Imports calendars from an XML element into the current locking plan. A serializer chosen by the
 * plan's philosophy reads the calendars, and each one is saved in its own unit of work, so a
 * failed save affects only that calendar. The plain import adds every calendar it reads. The
 * follow-up import keeps only calendars that components recorded in shared data refer to by name,
 * and links them to those components. The upgrade path first clears calendar references on the
 * plan's components, then calls the base upgrade.
 */
namespace ObroRio.EasyAccess.ImportExport.Common.Operations.Import.StandardAndFocus
{
    using System;
    using System.Data.Entity;
    using System.Linq;
    using System.Xml.Linq;

    using ObroRio.EasyAccess.Data.DataLayer.Contexts;
    using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Imports;
    using ObroRio.EasyAccess.Data.Model;
    using ObroRio.EasyAccess.Data.Model.Calendars;
    using ObroRio.EasyAccess.Data.Model.Components;
    using ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Common;
    using ObroRio.EasyAccess.ImportExport.Common.Registers;
    using ObroRio.EasyAccess.ImportExport.Common.Serializers.Calendars.StandardAndFocus;

    public class CalendarOperation : UpgradeDeleteEntitiesOperationBase<Calendar>
    {
        public CalendarOperation(IOperationRegister register, IImportOperationServiceProvider serviceProvider)
            : base(register, serviceProvider)
        {
        }

        /// <summary>
        /// Execute an operation for the given calendar xml
        /// </summary>
        /// <param name="element">Xml for the operation</param>
        public override void Execute(XElement element)
        {
            this.DoImport(element, null);
        }

        private void DoImport(XElement element, Func<Calendar, IDbSet<ElectronicComponent>, bool> processNewCalendarFunc)
        {
            this.Register.OnBegin();

            var lockingPlanInfo = this.ServiceProvider.LockingPlanInfo;
            var serializer = this.ServiceProvider.SerializerFactory.Resolve<ICalendarXmlSerializer>(lockingPlanInfo.Philosophy);

            var calendarsToImport = serializer.ReadEntities(element);

            foreach (var newCalendar in calendarsToImport)
            {
                // The locking plan id comes from the service provider, not the XML, so every
                // imported calendar lands in the current plan.
                newCalendar.LockingplanId = lockingPlanInfo.Id;

                using (var unitOfWork = this.ServiceProvider.UnitOfWorkFactory.CreateImportUnitOfWork())
                {
                    try
                    {
                        // When the filter returns false, the calendar is skipped: its unit of work
                        // is disposed unsaved and neither counter changes.
                        if (processNewCalendarFunc != null && !processNewCalendarFunc.Invoke(newCalendar, unitOfWork.Context.ElectronicComponents))
                        {
                            continue;
                        }

                        unitOfWork.SetEntityState(newCalendar, EntityState.Added);
                        unitOfWork.SaveChanges();
                        // Counter rises only after a successful save; for example, three calendars
                        // with one failing save raise Counter by two and FailedCounter by one.
                        this.Counter++;
                    }
                    catch (Exception ex)
                    {
                        this.FailedCounter++;
                        this.Register.OnFailure(ex);
                    }
                }
            }

            this.Register.OnEnd(this.Counter, this.FailedCounter);
        }

        public override void ExecuteNachImport(XElement element)
        {
            this.DoImport(element, (calendar, dbSetComponents) =>
            {
                // Components are matched by calendar name through shared data; if there are no
                // ids, or the ids match no stored component, the calendar is not imported.
                var newComponentIds = this.ServiceProvider.SharedData.GetComponentIdsForCalendar(calendar.Name);
                if (!newComponentIds.Any())
                {
                    return false;
                }

                var components = dbSetComponents.Where(c => newComponentIds.Contains(c.Id)).ToArray();
                if (!components.Any())
                {
                    return false;
                }

                foreach (var component in components)
                {
                    // These components are tracked by the same context as the unit of work, so the
                    // save in DoImport writes the calendar and these links together.
                    component.Calendar = calendar;
                }

                return true;
            });
        }

        public override void ExecuteUpgrade(XElement element)
        {
            using (var unitOfWork = this.ServiceProvider.UnitOfWorkFactory.CreateImportUnitOfWork())
            {
                // Only components of this locking plan that still reference a calendar are
                // changed; they are cleared and saved before the base upgrade runs.
                foreach (var electronicComponent in unitOfWork.Context.ElectronicComponents.Where(ec => ec.LockingplanId == this.LockingPlanId && ec.CalendarId.HasValue))
                {
                    electronicComponent.CalendarId = null;
                }

                unitOfWork.SaveChanges();
            }

            base.ExecuteUpgrade(element);
        }

        /// <summary>
        /// Gets the <see cref="IDbSet{Calendar}"/> from the <paramref name="context"/>
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        protected override IDbSet<Calendar> GetDbSet(ISoltaTra context)
        {
            return context.Calendars;
        }
    }
}
