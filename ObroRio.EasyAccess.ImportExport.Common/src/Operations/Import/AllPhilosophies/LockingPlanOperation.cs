/*
 * Imports a locking plan from an XML element in two passes. Execute inserts the plan as a new
 * imported record, after checking that its number is not yet stored, and then writes the new Id
 * back into the shared LockingPlanInfo. ExecuteNachImport later overwrites the descriptive fields
 * of the stored plan that has the same number. Any failure sets a flag that StopWholeProcessing
 * exposes, so the caller can halt the rest of the import.
 */
using Autofac;
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Imports;
using ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Common;
using ObroRio.EasyAccess.ImportExport.Common.Registers;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.LockingPlans;
using System;
using System.Data.Entity;
using System.Linq;
using System.Xml.Linq;

namespace ObroRio.EasyAccess.ImportExport.Common.Operations.Import.AllPhilosophies
{
    public class LockingPlanOperation : ImportOperation
    {
        /// <summary>
        /// Set on any failure in either pass and never reset, so a single failure keeps
        /// StopWholeProcessing true for the lifetime of this instance.
        /// </summary>
        private bool isfailure = false;
        public LockingPlanOperation(IOperationRegister register, IImportOperationServiceProvider serviceProvider) : base(register, serviceProvider)
        {
        }

        public override bool StopWholeProcessing => isfailure;

        public override void Execute(XElement element)
        {
            // The plan number comes from LockingPlanInfo, not from the XML, and it is the key for
            // the duplicate check.
            var planNumber = ServiceProvider.LockingPlanInfo.Number;
            Register.OnBegin(planNumber);
            try
            {
                var newLP = ServiceProvider.SerializerFactory.Resolve<ILockingPlanXmlSerializer>().ReadEntity(element);
                newLP.IsDemoPlan = ServiceProvider.LockingPlanInfo.IsDemo;
                // Every new plan gets the fixed initial status value 2.
                newLP.State = new Data.Model.LockingPlans.LockingPlanState { Status = 2 };
                newLP.Imported = true;
                using (var lpUow = ServiceProvider.UnitOfWorkFactory.CreateImportUnitOfWork())
                {
                    // If a plan with this number is already in the database, the insert stops
                    // before anything is saved.
                    if (lpUow.Context.Lockingplans.Any(lp => lp.LockingplanNumber == planNumber))
                        throw new LockingPlanExistsException(ServiceProvider.LockingPlanInfo);
                    lpUow.SetEntityState(newLP, EntityState.Added);
                    lpUow.SaveChanges();
                }
                // Passes the database-generated Id on through the shared LockingPlanInfo for later
                // operations. This line runs only after SaveChanges has succeeded.
                ServiceProvider.LockingPlanInfo.SetId(newLP.Id);

            }
            catch (LockingPlanExistsException)
            {

                isfailure = true;
                // A duplicate plan is not reported through Register, unlike other errors. It is
                // flagged and then rethrown to the caller.
                throw;
            }
            catch (Exception ex)
            {
                isfailure = true;
                Register.OnFailure(ex);
                // Returning here skips OnSuccess, so a failed import is never also reported as a
                // success.
                return;
            }
            Register.OnSuccess();
        }

        public override void ExecuteNachImport(XElement element)
        {
            try
            {
                var newLP = ServiceProvider.SerializerFactory.Resolve<ILockingPlanXmlSerializer>().ReadEntity(element);
                // The begin notice uses the number read from the XML, while the lookup below uses
                // LockingPlanInfo.Number.
                Register.OnBegin(newLP.LockingplanNumber);
                var planNumber = ServiceProvider.LockingPlanInfo.Number;
                using (var lpUow = ServiceProvider.UnitOfWorkFactory.CreateImportUnitOfWork())
                {
                    // Single throws when no plan, or more than one plan, has this number. The
                    // catch below then flags the failure and reports it.
                    var dbLp = lpUow.Context.Lockingplans.Single(lp => lp.LockingplanNumber == planNumber);
                    dbLp.Address = newLP.Address;
                    dbLp.Created = newLP.Created;
                    dbLp.CreatedBy = newLP.CreatedBy;
                    dbLp.Name = newLP.Name;
                    dbLp.Note = newLP.Note;
                    dbLp.OrderDate = newLP.OrderDate;
                    dbLp.Phone = newLP.Phone;
                    dbLp.PartnerAddress = newLP.PartnerAddress;
                    dbLp.PartnerPhone = newLP.PartnerPhone;
                    dbLp.PhilosophyId = newLP.PhilosophyId;
                    dbLp.Vinet = newLP.Vinet;



                    lpUow.SaveChanges();
                }
            }
            catch (Exception ex)
            {
                isfailure = true;
                Register.OnFailure(ex);
                return;
            }
            Register.OnSuccess();
        }
    }
}
