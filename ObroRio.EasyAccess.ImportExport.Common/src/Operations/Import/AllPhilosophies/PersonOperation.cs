/*
 * Imports people from an XML element in three stages, each saved in its own unit of work. First,
 * each person element is matched against stored people by first name, last name and PersonalId,
 * and the unmatched people are bulk inserted. Next, the media listed for each person are looked up
 * by SeaId and either handed over to the person or, if lost, marked with the person as former
 * holder. Last, each person is attached to the current locking plan when one of their media
 * belongs to it. Counter and FailedCounter are reported at the end.
 */
using Autofac;
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Imports;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.Model.People;
using ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Common;
using ObroRio.EasyAccess.ImportExport.Common.Registers;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.People;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;
using GalleTec.Utility.Core.Linq;
using System.Data.Entity;

namespace ObroRio.EasyAccess.ImportExport.Common.Operations.Import.AllPhilosophies
{
    public class PersonOperation : ImportOperation
    {
        public PersonOperation(IOperationRegister register, IImportOperationServiceProvider serviceProvider) : base(register, serviceProvider)
        {
        }

        public override void Execute(XElement element)
        {
            Register.OnBegin();

            var xmlSerializer = ServiceProvider.SerializerFactory.Resolve<IPersonXmlSerializer>();

            // Pairs each person, whether already stored or new, with the SeaIds of the media read
            // for it. These pairs drive the media stage and the locking-plan stage.
            var assignedMedia = new Collection<Tuple<Person, ICollection<int>>>();

            var newPersons = new List<Person>();

            using (var uow = ServiceProvider.UnitOfWorkFactory.CreateImportUnitOfWork())
            {
                foreach (var personElement in element.Elements(xmlSerializer.ElementName))
                {
                    try
                    {
                        var newPerson = xmlSerializer.ReadEntity(personElement);
                        newPerson.AssignedMedia = new Collection<Medium>();
                        var aMedia = xmlSerializer.ReadNavisionAssignedMedia(personElement);

                        // Loads untracked people with the same first and last name. For example,
                        // an imported Ann Lee with PersonalId 7 reuses a stored Ann Lee with
                        // PersonalId 7 instead of being inserted.
                        var p1 = uow.Context.People.AsNoTracking().Where(p => p.FirstName == newPerson.FirstName
                            && p.LastName == newPerson.LastName).Select(p => new { PersonalId = p.PersonalId, p = p }).ToArray();

                        if (p1.Any(e => e.PersonalId == newPerson.PersonalId))
                        {
                            var ep = p1.First(e => e.PersonalId == newPerson.PersonalId).p;
                            assignedMedia.Add(new Tuple<Person, ICollection<int>>(ep, aMedia));
                        }
                        else
                        {
                            // A PersonalId already held by someone else is cleared only when no
                            // namesake exists. A new Ann Lee with PersonalId 7 is inserted with a
                            // null PersonalId if another person holds 7, but she keeps 7 if a
                            // stored Ann Lee has PersonalId 5.
                            if (!p1.Any())
                            {
                                if (uow.Context.People.AsNoTracking().Any(p => p.PersonalId == newPerson.PersonalId))
                                    newPerson.PersonalId = null;
                            }
                            newPersons.Add(newPerson);
                            assignedMedia.Add(new Tuple<Person, ICollection<int>>(newPerson, aMedia));
                        }
                    }
                    catch (Exception ex)
                    {
                        Register.OnFailure(ex);
                        // A bad element is counted as failed and skipped, and the loop goes on
                        // with the next element.
                        FailedCounter++;
                    }
                }
                try
                {
                    uow.BulkInsert(newPersons);
                    uow.SaveChanges();
                    // Only newly inserted people are counted; matched existing people add nothing
                    // to Counter.
                    Counter += newPersons.Count;
                }
                catch (Exception ex)
                {
                    Register.OnFailure(ex);
                    // If the insert fails, all new people fail together. Their media pairs are
                    // dropped, while pairs for matched existing people remain.
                    FailedCounter += newPersons.Count;
                    // ToList copies the matches first, because removing from assignedMedia while
                    // enumerating it would throw.
                    foreach (var t in assignedMedia.Where(t => newPersons.Contains(t.Item1)).ToList())
                        assignedMedia.Remove(t);

                };
            }
            using (var uow = ServiceProvider.UnitOfWorkFactory.CreateImportUnitOfWork())
            {

                foreach (var ap in assignedMedia)
                {
                    foreach (var mediumSeaId in ap.Item2)
                    {
                        var assignedMedium = uow.Context.Media.SingleOrDefault(m => m.SeaId == mediumSeaId);
                        if (assignedMedium != null)
                        {
                            // A lost medium keeps its status and only records the person as its
                            // former holder. A medium with any other status is assigned to the
                            // person and set to HandedOver.
                            if (assignedMedium.MediumManagementStatusId == MediaManagementStatus.Lost)
                            {
                                assignedMedium.OldPersonId = ap.Item1.Id;
                            }
                            else
                            {
                                assignedMedium.PersonId = ap.Item1.Id;
                                assignedMedium.MediumManagementStatusId = MediaManagementStatus.HandedOver;
                            }
                        }
                        else
                        {
                            // An unknown medium produces a warning and is not counted as a
                            // failure.
                            Register.Warn("People import: Cannot find assigned medium: {0} to person: {1}", mediumSeaId, ap.Item1);
                        }
                    }

                }
                try
                {
                    uow.SaveChanges();
                }
                catch (Exception ex)
                {
                    // A failed save here is reported but does not change Counter or FailedCounter.
                    Register.OnFailure(ex);

                };
            };
            using (var uow = ServiceProvider.UnitOfWorkFactory.CreateImportUnitOfWork())
            {
                var lockingPlan = uow.Context.Lockingplans.First(lp => lp.Id == LockingPlanId);
                // Distinct keeps a person who appears in more than one pair from being checked
                // again.
                foreach (var personId in assignedMedia.Select(t => t.Item1.Id).Distinct())
                {
                    var person = uow.Context.People.Include(p => p.LockingPlans).Include(p => p.AssignedMedia).FirstOrDefault(p => p.Id == personId);
     
                    if (person != null)
                    {
                        // A person is linked only if they are not yet linked to this plan and hold
                        // at least one medium of it. NullToEmpty treats a missing media collection
                        // as empty.
                        if (person.LockingPlans.All(lp => lp.Id != LockingPlanId) &&
                            person.AssignedMedia.NullToEmpty().Any(m => m.LockingplanId == LockingPlanId))
                        {
                            person.LockingPlans.Add(lockingPlan);
                        }
                    }
                    else
                    {
                        Register.Warn("People import: Cannot find person: {0}", personId);
                    }

                }
                try
                {
                    uow.SaveChanges();
                }
                catch (Exception ex)
                {
                    Register.OnFailure(ex);
                };

            }

            // Totals are reported even when the media or locking-plan stage failed.
            Register.OnEnd(Counter, FailedCounter);
        }

        /// <summary>
        /// A follow-up import handles people as the first one does: known people are matched,
        /// the others added.
        /// </summary>
        public override void ExecuteNachImport(XElement element)
        {
            Execute(element);
        }
    }
}
