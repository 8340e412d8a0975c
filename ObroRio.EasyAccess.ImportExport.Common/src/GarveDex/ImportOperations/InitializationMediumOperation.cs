/*
 * Updates the initialization media that already exist for the current locking plan from the import
 * XML. The plan's media are loaded once. Each matching child element is handed to the serializer,
 * which returns the medium to update, and each returned medium is saved by itself. Unlike the
 * other import operations, this one reads the elements directly under the given element rather
 * than under a collection element.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Imports;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Common;
using ObroRio.EasyAccess.ImportExport.Common.Registers;
using ObroRio.EasyAccess.ImportExport.Common.Serializers;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.Media;

namespace ObroRio.EasyAccess.ImportExport.Common.GarveDex.ImportOperations
{
    internal class InitializationMediumOperation : BaseOperation
    {
        public InitializationMediumOperation(IOperationRegister register, IImportOperationServiceProvider serviceProvider)
            : base(register, serviceProvider)
        {
        }

        /// <summary>
        /// Führt den Import durch
        /// </summary>
        /// <param name="element"></param>
        protected override void Executing(XElement element)
        {
            var serializer = this.ResolveSerializer<IInitializationMediumXmlSerializer>();

            using (var unitOfWork = CreateUnitOfWork())
            {
                // Loaded before the loop, so every element is matched against the same tracked
                // list of this plan's media.
                var iMediumAufgrund = unitOfWork.Context.Media.OfType<InitializationMedium>().Where(m => m.LockingplanId == LockingPlanId).ToList();
                
                foreach (var objectElement in element.Elements(serializer.ElementName))
                {
                    InitializationMedium iMedium = null;

                    try
                    {
                        iMedium = serializer.UpdateMedium(iMediumAufgrund, objectElement);
                        // A null result skips the element without counting it as either imported
                        // or failed.
                        if (iMedium == null) continue; 

                        // eintragen
                        unitOfWork.SetEntityState(iMedium, System.Data.Entity.EntityState.Modified);
                        // Saving after each element means an error affects only this medium.
                        unitOfWork.SaveChanges();

                        Counter++;
                    }
                    catch (Exception ex)
                    {
                        Register.OnFailure(ex);
                        FailedCounter++;

                        // Keep the failed medium from being saved again with later elements.
                        if (iMedium != null)
                        {
                            unitOfWork.SetEntityState(iMedium, System.Data.Entity.EntityState.Unchanged);
                        }
                    }
                }
            }
        }
    }
}
