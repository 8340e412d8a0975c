/*
 * Imports component time profiles for the current locking plan from the child elements the
 * serializer names. The profiles are read and saved one by one inside a single unit of work shared
 * by the whole run. Each profile is parsed, given the plan id, optionally filtered, added and
 * saved. A failure at any of these steps counts as failed and is reported to the register, and if
 * the profile was read, it and its time zones stop being tracked so the run can go on. The
 * follow-up import uses component ids recorded under the profile's name in shared data and links
 * the matching components to the profile.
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
    using ObroRio.EasyAccess.Data.Model.Components;
    using ObroRio.EasyAccess.Data.Model.TimeProfiles;
    using ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Common;
    using ObroRio.EasyAccess.ImportExport.Common.Registers;
    using ObroRio.EasyAccess.ImportExport.Common.Serializers.TimeProfiles.StandardFocus;

    /// <summary>
    /// Class ComponentTimeProfileOperation.
    /// </summary>
    public class ComponentTimeProfileOperation : UpgradeDeleteEntitiesOperationBase<ComponentTimeProfile>
    {
        #region Constructors

        public ComponentTimeProfileOperation(IOperationRegister register, IImportOperationServiceProvider serviceProvider)
            : base(register, serviceProvider)
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Imports all component time profiles for the given element
        /// </summary>
        /// <param name="element">The element.</param>
        public override void Execute(XElement element)
        {
            this.DoImport(element, null);
        }

        private void DoImport(XElement element, Func<ComponentTimeProfile, IDbSet<ElectronicComponent>, bool> processNewProfileFunc)
        {
            this.Register.OnBegin();

            var lockingPlanInfo = this.ServiceProvider.LockingPlanInfo;

            var serializer = this.ServiceProvider.SerializerFactory.Resolve<IComponentTimeProfileXmlSerializer>(lockingPlanInfo.Philosophy);
            // Only direct children with the serializer's element name are read; other children are
            // ignored.
            var componentTimeProfileElements = element.Elements(serializer.ElementName);

            using (var unitOfWork = this.ServiceProvider.UnitOfWorkFactory.CreateImportUnitOfWork())
            {
                // This component set belongs to the one context used for every profile, so
                // components changed by the filter stay tracked across later saves.
                var dbSetComponents = unitOfWork.Context.ElectronicComponents;

                foreach (var componentTimeprofileElement in componentTimeProfileElements)
                {
                    ComponentTimeProfile timeProfile = null;
                    try
                    {
                        // Parsing happens inside the try, so a malformed element counts as failed
                        // while timeProfile is still null and there is nothing to detach.
                        timeProfile = serializer.ReadEntity(componentTimeprofileElement);
                        timeProfile.LockingplanId = lockingPlanInfo.Id;

                        // A skipped profile is never attached to the context, so later saves do
                        // not pick it up, and neither counter changes.
                        if (processNewProfileFunc != null && !processNewProfileFunc.Invoke(timeProfile, dbSetComponents))
                        {
                            continue;
                        }

                        unitOfWork.SetEntityState(timeProfile, EntityState.Added);
                        // Saves after each profile; a profile whose save fails is detached from
                        // the shared context so later saves do not include it.
                        unitOfWork.SaveChanges();
                        this.Counter++;
                    }
                    catch (Exception ex)
                    {
                        // The time zones added along with the failed profile are detached too; a zone
                        // left tracked would be saved later without its profile.
                        if (timeProfile != null)
                        {
                            timeProfile.TimeZones.ToList().ForEach(tz => unitOfWork.SetEntityState(tz, EntityState.Detached));
                            unitOfWork.SetEntityState(timeProfile, EntityState.Detached);
                        }

                        this.FailedCounter++;
                        this.Register.OnFailure(ex);
                    }
                }
            }

            this.Register.OnEnd(this.Counter, this.FailedCounter);
        }

        public override void ExecuteNachImport(XElement element)
        {
            this.DoImport(element, (componentTimeProfile, dbSetComponents) =>
            {
                // If no ids are recorded, or the ids match no stored component, the profile is
                // skipped.
                var newComponentIds = this.ServiceProvider.SharedData.GetComponentIdsForTimeProfile(componentTimeProfile.Name);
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
                    // The following save writes the new profile and these links together; for
                    // example, ids 4 and 9 with only 4 stored link one component, and the profile
                    // is still imported.
                    component.TimeProfile = componentTimeProfile;
                }

                return true;
            });
        }

        protected override IDbSet<ComponentTimeProfile> GetDbSet(ISoltaTra context)
        {
            return context.ComponentTimeProfiles;
        }

        #endregion
    }
}
