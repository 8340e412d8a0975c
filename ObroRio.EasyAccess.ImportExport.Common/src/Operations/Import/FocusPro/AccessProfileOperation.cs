/*
 * Imports the access profiles of the plan's XML and links each new profile to door groups,
 * components and media of the same locking plan. Lookups from code to database id are built once
 * up front, so the serializer can turn the codes in each profile element into ids without further
 * queries. New profiles are added and saved first so they get their ids; only then are the
 * relation rows bulk-inserted with those ids and saved in a second call. A profile whose name is
 * already stored is skipped with a warning.
 */
namespace ObroRio.EasyAccess.ImportExport.Common.Operations.Import.FocusPro
{
    using System;
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Linq;
    using System.Xml.Linq;

    using ObroRio.EasyAccess.Data.Model.AccessProfiles;
    using ObroRio.EasyAccess.Data.Model.Import;
    using ObroRio.EasyAccess.Data.Model.Media;
    using ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Common;
    using ObroRio.EasyAccess.ImportExport.Common.Registers;
    using ObroRio.EasyAccess.ImportExport.Common.Serializers.AccessProfiles;

    /// <summary>
    /// Imports the access profiles (rights list) of a Focus Pro plan with the door groups,
    /// components and media they name; these are found by door group code, cylinder code and
    /// medium code among those of the plan. Profiles already stored under the same name stay as
    /// they are.
    /// </summary>
    public class AccessProfileOperation : ImportOperation, IOperationWithReport
    {
        public AccessProfileOperation(IOperationRegister register, IImportOperationServiceProvider serviceProvider)
            : base(register, serviceProvider)
        {
        }

        public override void Execute(XElement element)
        {
            var serializer = ServiceProvider.SerializerFactory.Resolve<IFocusProAccessProfileXmlSerializer>();

            using (var uow = ServiceProvider.UnitOfWorkFactory.CreateImportUnitOfWork())
            {
                var context = uow.Context;
                // ToDictionary throws if two rows of the plan share a code; these lookups run
                // outside any try, so that ends Execute before any profile is read.
                var components = context.ElectronicComponents.AsNoTracking().Where(c => c.LockingplanId == LockingPlanId).ToDictionary(c => c.CylinderCode, c => c.Id);
                var doorGroups = context.DoorGroups.AsNoTracking().Where(d => d.LockingplanId == LockingPlanId).ToDictionary(d => d.DoorGroupCode, d => d.Id);
                // Only electronic media are in this lookup, so only they can be assigned to a
                // profile.
                var media = context.Media.AsNoTracking().OfType<ElectronicMediumBase>().Where(m => m.LockingplanId == LockingPlanId).ToDictionary(m => m.MediumCode, m => m.Id);
                // The names are read once before the loop, so two profiles with the same new name
                // in the file are both added.
                var storedNames = new HashSet<string>(context.AccessProfiles.AsNoTracking().Where(a => a.LockingplanId == LockingPlanId).Select(a => a.Name));

                var profiles = new List<Tuple<AccessProfile, XElement>>();
                // Profile elements are read only from under the collection elements that are
                // direct children of the given element.
                foreach (var profileElement in element.Elements(serializer.CollectionElementName).Elements(serializer.ElementName))
                {
                    try
                    {
                        var profile = serializer.ReadEntity(profileElement);
                        profile.LockingplanId = LockingPlanId;
                        // A skipped profile is counted in neither Counter nor FailedCounter.
                        if (storedNames.Contains(profile.Name))
                        {
                            Register.Warn("Access profile {0} already exists.", profile.Name);
                            continue;
                        }

                        // Marked as added but not saved yet; its Id is set only by the first
                        // SaveChanges below.
                        uow.SetEntityState(profile, EntityState.Added);
                        // The element is kept with its profile so the relations can be read from
                        // it once the profile has an id.
                        profiles.Add(Tuple.Create(profile, profileElement));
                    }
                    catch (Exception ex)
                    {
                        Register.OnFailure(ex);
                        FailedCounter++;
                    }
                }

                // Both saves share one try: if either throws, every gathered profile counts as
                // failed, e.g. 5 gathered profiles add 5 to FailedCounter and nothing to Counter.
                try
                {
                    // The profiles get their ids on this save; the relations follow in a second one.
                    uow.SaveChanges();
                    foreach (var tuple in profiles)
                    {
                        // The id is a local declared inside the loop, so each relation's Select
                        // uses the id of its own profile.
                        var id = tuple.Item1.Id;
                        var profileElement = tuple.Item2;
                        uow.BulkInsert(serializer.GetAllowedDoorGroupIds(profileElement, doorGroups).Select(d => new AccessProfileAllowedDoorGroup { AccessProfileId = id, DoorGroupId = d }));
                        uow.BulkInsert(serializer.GetAllowedComponentIds(profileElement, components).Select(c => new AccessProfileAllowedComponent { AccessProfileId = id, ElectronicComponentId = c }));
                        uow.BulkInsert(serializer.GetDeniedComponentIds(profileElement, components).Select(c => new AccessProfileDeniedComponent { AccessProfileId = id, ElectronicComponentId = c }));
                        uow.BulkInsert(serializer.GetAssignedMediaCodesIds(profileElement, media).Select(m => new AccessProfileAssignedMedium { AccessProfileId = id, MediumId = m }));
                    }

                    uow.SaveChanges();
                    // Counter grows only after the relations are saved as well.
                    Counter += profiles.Count;
                }
                catch (Exception ex)
                {
                    Register.OnFailure(ex);
                    FailedCounter += profiles.Count;
                }
            }
        }

        /// <summary>
        /// A follow-up import adds the profiles that are not stored yet, as the first one does.
        /// </summary>
        public override void ExecuteNachImport(XElement element)
        {
            Execute(element);
        }
    }
}
