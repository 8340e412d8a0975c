/*
 * Imports media for the current locking plan in portions requested with size 100, and each portion
 * is added and saved in its own unit of work. Each medium is linked to its designation and depots
 * through records already held in the entity cache. After a portion is saved, its media are cached
 * under their import ids. Counts are committed per portion, once its save outcome is known.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using GalleTec.Utility.Core.Collections;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Imports;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Common;
using ObroRio.EasyAccess.ImportExport.Common.Registers;
using ObroRio.EasyAccess.ImportExport.Common.Serializers;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.Media;

namespace ObroRio.EasyAccess.ImportExport.Common.GarveDex.ImportOperations
{
    class MediumOperation : BaseOperation
    {
        #region Constructors
        public MediumOperation(IOperationRegister register, IImportOperationServiceProvider serviceProvider)
            : base(register, serviceProvider)
        {
        } 
        #endregion
        #region Methods

        protected override void Executing(XElement element)
        {
            // Resolved for the plan's Philosophy, so the element name and the reading both come
            // from the serializer chosen for it.
            var deserializer = ServiceProvider.SerializerFactory.Resolve<IMediumXmlSerializer>(ServiceProvider.LockingPlanInfo.Philosophy);

            var mediumElements = element.Elements(deserializer.ElementName);
            foreach (var mediumElementPortion in mediumElements.GenerateBatches(100))
            {
                using (var unitOfWorkTransaction = ServiceProvider.UnitOfWorkFactory.CreateImportUnitOfWork())
                {
                    var mediumsPairs = new List<Tuple<int, Medium>>();
                    // With automatic change detection off, entities are still added through their
                    // explicit state, and the context does not rescan every tracked entity as the
                    // portion grows.
                    unitOfWorkTransaction.Context.Configuration.AutoDetectChangesEnabled = false;
                    int innerCounter = 0;
                    int innerFailedCounter = 0;
                    foreach (var mediumElement in mediumElementPortion)
                    {
                        try
                        {
                            var medium = deserializer.ReadEntity(mediumElement);
                            medium.LockingplanId = this.LockingPlanId;
                            var desigantionId = deserializer.GetDesignationId(mediumElement);
                            // If this lookup throws, the medium is counted as failed in the catch
                            // below and is not added.
                            medium.DesignationId = EntityCache.GetRecord<Designation>(desigantionId).Id;

                            var depotId = deserializer.GetDepotId(mediumElement);
                            var oldDepotId = deserializer.GetOldDepotId(mediumElement);
                            if (depotId != null)
                            {
                                medium.DepotId = EntityCache.GetRecord<MediaDepot>(depotId.Value).Id;
                            }

                            if (oldDepotId != null)
                            {
                                // Unlike the current depot, an old depot that cannot be resolved
                                // is cleared rather than failing the medium.
                                try
                                {
                                    medium.OldDepotId = EntityCache.GetRecord<MediaDepot>(oldDepotId.Value).Id;
                                }
                                catch (Exception)
                                {
                                    medium.OldDepotId = null;
                                }
                            }

                            var id = deserializer.GetImportId(mediumElement);

                            unitOfWorkTransaction.SetEntityState(medium, System.Data.Entity.EntityState.Added);
                            mediumsPairs.Add(new Tuple<int, Medium>(id, medium));
                            innerCounter++;

                        }
                        catch (Exception exception)
                        {
                            Register.OnFailure(exception);

                            innerFailedCounter++;
                        }
                    }

                    try
                    {
                        unitOfWorkTransaction.SaveChanges();
                        // For a portion of 100 with 3 unreadable elements, a successful save adds
                        // 97 to Counter and 3 to FailedCounter; a failed save adds all 100 to
                        // FailedCounter.
                        Counter += innerCounter;
                        FailedCounter += innerFailedCounter;
                        foreach (var tuple in mediumsPairs)
                        {
                            // Cached only after the portion is saved, so media from a failed
                            // portion cannot be found by import id.
                            EntityCache.AddRecord(tuple.Item1, tuple.Item2);
                        }
                    }
                    catch (Exception exception)
                    {
                        Register.OnFailure(exception);
                        FailedCounter += innerFailedCounter + innerCounter;
                    }
                }
            }
        }

        #endregion
    }
}
