/*
 * Imports the file's locking plan element as a new plan, unless a stored plan already has the same
 * number and Imported flag. Execute reads the plan through the resolved serializer, checks it
 * against the stored plans, then adds it with a new state and saves it. It then publishes the new
 * Id on the shared LockingPlanInfo. The outcome goes to the register and into ImportStatus, and
 * any failure also raises StopWholeProcessing.
 */
using System;
using System.Xml.Linq;
using ObroRio.EasyAccess.Common.Localization.Presentation.MainWindow.Backstage;
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Imports;
using ObroRio.EasyAccess.Data.Model.LockingPlans;
using ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Common;
using ObroRio.EasyAccess.ImportExport.Common.Registers;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.LockingPlans;
using System.Linq;

namespace ObroRio.EasyAccess.ImportExport.Common.GarveDex.ImportOperations
{
    public class LockingPlanOperation : ImportOperation
    {
        #region Fields
        /// <summary>
        /// Set by either catch block in Execute and never reset, so after one failed run
        /// StopWholeProcessing stays true for this instance.
        /// </summary>
        private bool isfailure;
        #endregion

        #region Constructor

        public LockingPlanOperation(IOperationRegister register, IImportOperationServiceProvider serviceProvider)
            : base(register, serviceProvider)
        {
        }

        #endregion

        #region Properties

        public override bool StopWholeProcessing
        {
            get { return isfailure; }
        }


        /// <summary>
        /// Keeps its default until Execute finishes. It becomes LockingPlanExist for a duplicate
        /// plan and ImportFailed for any other exception.
        /// </summary>
        public ImportStatus ImportStatus { get; private set; }
        #endregion

        #region Methods

        public override void Execute(XElement element)
        {
            var identifierString = ServiceProvider.LockingPlanInfo.Number;
            Register.OnBegin(identifierString);

            try
            {
                var deserializer = ServiceProvider.SerializerFactory.Resolve<ILockingPlanXmlSerializer>();
                var lockingPlan = deserializer.ReadEntity(element);
                
                using (var unitOfWork = ServiceProvider.UnitOfWorkFactory.CreateImportUnitOfWork())
                {
                    if ( this.LockingPlanExist(unitOfWork.Context.Lockingplans,lockingPlan))
                    {
                        Register.Warn(LockingplanImportString.LockingplanInFileExist, lockingPlan.LockingplanNumber,
                            lockingPlan.Name);
                        // Thrown after the warning so the dedicated catch below records
                        // LockingPlanExist rather than a generic failure; the unit of work is
                        // disposed without saving.
                        throw new LockingPlanExistsException(ServiceProvider.LockingPlanInfo);
                    }

                    lockingPlan.State = new LockingPlanState {Status = 2};
                    unitOfWork.SetEntityState(lockingPlan, System.Data.Entity.EntityState.Added);
                    unitOfWork.SaveChanges();
                }

                // Read after SaveChanges has stored the plan, so the Id published here belongs to
                // the stored row.
                ServiceProvider.LockingPlanInfo.SetId(lockingPlan.Id);
                ImportStatus = ImportStatus.ImportSuccessful;
            }
            catch (LockingPlanExistsException exception)
            {
                isfailure = true;
                Register.OnFailure(exception);
                ImportStatus = ImportStatus.LockingPlanExist;
                return;
            }
            catch (Exception exception)
            {
                isfailure = true;
                Register.OnFailure(exception);
                ImportStatus = ImportStatus.ImportFailed;
                return;
            }

            // Reached only on the success path, since both catch blocks return.
            Register.OnSuccess();
        }

        public override void ExecuteNachImport(XElement element)
        {
        }

        private bool LockingPlanExist(System.Collections.Generic.IEnumerable<Lockingplan> lockingplanList,
            Lockingplan importedLockingPlan)
        {
            // Both fields must match: a stored plan with the same number but a different Imported
            // value does not count as existing.
            return lockingplanList.Any(lp => lp.LockingplanNumber == importedLockingPlan.LockingplanNumber && lp.Imported == importedLockingPlan.Imported);
        }


        #endregion
    }
}
