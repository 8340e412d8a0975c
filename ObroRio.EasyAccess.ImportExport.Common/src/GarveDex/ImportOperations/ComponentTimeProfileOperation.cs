/*
 * Imports component time profiles into the current locking plan one element at a time, each in its
 * own unit of work. Before any element is read, the serializer is given the Philosophy of the
 * locking plan being imported, so every profile is parsed under that setting. Saved profiles are
 * registered in EntityCache under their import id, and failures are reported and counted per
 * element.
 */
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Imports;
using System;
using System.Data.Entity;
using System.Xml.Linq;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;
using ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Common;
using ObroRio.EasyAccess.ImportExport.Common.Registers;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.TimeProfiles;

namespace ObroRio.EasyAccess.ImportExport.Common.GarveDex.ImportOperations
{
    internal class ComponentTimeProfileOperation : BaseOperation
    {
        public ComponentTimeProfileOperation(IOperationRegister register, IImportOperationServiceProvider serviceProvider) :
            base(register, serviceProvider)
        {
        }

        protected override void Executing(XElement element)
        {
            var serializer = ResolveSerializer<IComponentFocusProTimeProfileXmlSerializer>();

            var entityElement = element.Element(serializer.CollectionElementName);
            if (entityElement == null)
            {
                return;
            }

            // SetPhilosophy runs once, after the collection is known to exist, and it must stay
            // ahead of the first ReadEntity call so that no profile is parsed without it.
            serializer.SetPhilosophy(ServiceProvider.LockingPlanInfo.Philosophy);

            foreach (var childElement in entityElement.Elements(serializer.ElementName))
            {
                try
                {
                    var timeProfile = serializer.ReadEntity(childElement);
                    var importId = serializer.GetImportId(childElement);

                    timeProfile.LockingplanId = this.LockingPlanId;

                    // A separate unit of work per profile keeps a failed save from leaving pending
                    // entities for the profiles that follow.
                    using (var unitOfWork = this.CreateUnitOfWork())
                    {
                        unitOfWork.SetEntityState(timeProfile, EntityState.Added);
                        unitOfWork.SaveChanges();

                        // Only profiles that were saved reach the cache and the Counter; a failure
                        // anywhere above skips both lines.
                        EntityCache.AddRecord(importId, timeProfile);
                        Counter++;
                    }
                }
                catch (Exception ex)
                {
                    Register.OnFailure(ex);
                    FailedCounter++;
                }
            }
        }
    }
}
