/*
 * Imports people from an XML element in two passes. The first pass loads every stored person with
 * their locking plans, and the current locking plan, untracked. For each person element it either
 * updates a person matched by name or inserts a new one, then saves it in its own unit of work. A
 * failure on one element is reported to the Register and counted, and the loop goes on. Only after
 * all people are processed does the second pass assign the referenced media to the saved person
 * ids.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Imports;
using ObroRio.EasyAccess.Data.Model.Helpers;
using ObroRio.EasyAccess.Data.Model.LockingPlans;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.Model.People;
using ObroRio.EasyAccess.ImportExport.Common.Registers;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.People;
using System.Data.Entity;
using System;
using ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Common;

namespace ObroRio.EasyAccess.ImportExport.Common.GarveDex.ImportOperations
{
    /// <summary>
    /// Person Import
    /// </summary>
    public class PersonOperation : BaseOperation
    {
        /// <summary>
        /// Keyed by the picture path text read from a person element; the streams are only read
        /// here.
        /// </summary>
        private readonly Dictionary<string, MemoryStream> attachments;

        /// <summary>
        /// Initializes a new instance of the <see cref="PersonOperation"/> class.
        /// </summary>
        public PersonOperation(
            Dictionary<string, MemoryStream> attachments,
            IOperationRegister register,
            IImportOperationServiceProvider serviceProvider)
            : base(register, serviceProvider)
        {
            this.attachments = attachments;
        }

        /// <summary>
        /// Imports people from the <paramref name="element"/> into the application.
        /// If the same person already exists, he is not added again but updated.
        /// The person is connected to the current locking plan if requested, or by default when media are assigned.
        /// 
        /// Persons are matched by name only. The MediumPerson relation is restored by the medium references.
        /// </summary>
        /// <param name="element">The element to import data from.</param>
        protected override void Executing(XElement element)
        {
            var serializer = ResolveSerializer<IPersonXmlSerializer>();

            List<Person> people;
            Lockingplan lockingPlan;

            using (var unitOfWork = this.CreateUnitOfWork())
            {
                // The snapshot is taken once, before the loop, so people inserted during this run
                // are not in it. Two elements with the same name in one file therefore both
                // insert. First throws outside the try when no plan has LockingPlanId, which ends
                // the whole import.
                people = unitOfWork.Context.People.Include(p => p.LockingPlans).AsNoTracking().ToList();
                lockingPlan = unitOfWork.Context.Lockingplans.AsNoTracking().First(lp => lp.Id == this.LockingPlanId);
            }

            // Pairs of a saved person id and that element's medium references; people whose save
            // failed never get an entry, so their media are left alone.
            var personAndMedia = new List<Tuple<int, IEnumerable<int>>>();

            foreach (XElement personElement in element.Elements(serializer.ElementName))
            {
                try
                {
                    var newPerson = serializer.ReadEntity(personElement);
                    var isConnectedToLockingPlan = serializer.ReadConnectedToLockingPlan(personElement);
                    var mediumRefs = serializer.ReadAssignedMedia(personElement);

                    // Exact first and last name comparison; if several stored people share a name,
                    // the first one in the snapshot wins.
                    var existingPerson = people.FirstOrDefault(p => p.FirstName == newPerson.FirstName && p.LastName == newPerson.LastName);

                    var personState = EntityState.Added;
                    if (existingPerson != null)
                    {
                        // assume updating everything
                        newPerson.Id = existingPerson.Id;
                        newPerson.Timestamp = existingPerson.Timestamp;

                        newPerson.StatusId = existingPerson.StatusId;
                        newPerson.GroupId = existingPerson.GroupId;
                        // Taken from the snapshot so the check before connecting sees existing
                        // plans and does not add the current plan twice.
                        newPerson.LockingPlans = existingPerson.LockingPlans;

                        personState = EntityState.Modified;
                    }
                    else
                    {
                        // set foreign keys targeting the same object but with a different id in the receiving database
                        newPerson.StatusId = newPerson.StatusId.HasValue ? EntityCache.GetRecord<PersonStatus>(newPerson.StatusId.Value).Id : (int?)null;
                        // EntityCache.GetRecord turns the id read from the file into the matching
                        // record of the receiving database.
                        newPerson.GroupId = newPerson.GroupId.HasValue ? EntityCache.GetRecord<PersonGroup>(newPerson.GroupId.Value).Id : (int?)null;

                        var photoPath = personElement.Element(serializer.XPicturePath);
                        MemoryStream photoStream;
                        // Only inserted people get a photo, and only when the path element exists
                        // and the attachments hold a stream under that exact text.
                        if (photoPath != null && this.attachments.TryGetValue(photoPath.Value, out photoStream))
                        {
                            newPerson.Photo = new Photo();
                            ImageHelper.SetFullImage(photoStream, newPerson.Photo);
                        }
                    }
                    // Runs only for inserts: a PersonalId already used by any stored person is
                    // dropped rather than duplicated.
                    if (existingPerson == null && people.Any(p => p.PersonalId == newPerson.PersonalId))
                    {
                        // person with same personal id already exists, set still available value to null
                        newPerson.PersonalId = null;
                    }
                    // Null means the element gave no choice; for example two medium references
                    // give true and none give false.
                    if (isConnectedToLockingPlan == null)
                    {
                        // default to connect if media is provided
                        isConnectedToLockingPlan = mediumRefs.Count > 0;
                    }

                    using (var unitOfWork = this.CreateUnitOfWork())
                    {
                        unitOfWork.SetEntityState(newPerson, personState);

                        // The plan is attached as Unchanged, so SaveChanges writes only the link
                        // and does not insert a copy of the plan.
                        if (isConnectedToLockingPlan.Value && newPerson.LockingPlans.All(lp => lp.Id != LockingPlanId))
                        {
                            // connect only when not connected already
                            unitOfWork.SetEntityState(lockingPlan, EntityState.Unchanged);
                            newPerson.LockingPlans.Add(lockingPlan);
                        }

                        unitOfWork.SaveChanges();
                    }
                    Counter++;
                    // Read after SaveChanges, so for an inserted person this is the id the
                    // database assigned.
                    personAndMedia.Add(new Tuple<int, IEnumerable<int>>(newPerson.Id, mediumRefs));
                }
                catch (Exception ex)
                {
                    this.Register.OnFailure(ex);
                    this.FailedCounter++;
                }
            }

            foreach (var kvp in personAndMedia)
            {
                using (var unitOfWork = this.CreateUnitOfWork())
                {
                    try
                    {
                        foreach (var mediumRef in kvp.Item2)
                        {
                            // update media and set existing person
                            var refId = this.EntityCache.GetRecord<Medium>(mediumRef).Id;
                            // References are mapped through EntityCache first; a medium not found
                            // in the database is skipped without error.
                            var medium = unitOfWork.Context.Media.SingleOrDefault(m => m.Id == refId);
                            if (medium != null)
                            {
                                // A lost medium keeps its status and only records the person as
                                // its former holder; any other medium is handed over to the
                                // person.
                                if (medium.MediumManagementStatusId == MediaManagementStatus.Lost)
                                {
                                    medium.OldPersonId = kvp.Item1;
                                }
                                else
                                {
                                    medium.PersonId = kvp.Item1;
                                    medium.MediumManagementStatusId = MediaManagementStatus.HandedOver;
                                }
                            }
                        }
                        // All media of one person are saved together; an exception discards that
                        // person's changes, is reported, and does not raise FailedCounter.
                        unitOfWork.SaveChanges();
                    }
                    catch (Exception ex)
                    {
                        this.Register.OnFailure(ex);
                    }
                }
            }
        }
    }
}
