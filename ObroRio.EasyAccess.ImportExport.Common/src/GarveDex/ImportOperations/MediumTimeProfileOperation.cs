/*
 * Imports time profiles for the current locking plan, saving each one in its own unit of work and
 * caching it under its import id as a MediumTimeProfile. The serializer gets the plan's Philosophy
 * before any element is read. A missing collection element ends the operation without counting
 * anything.
 */
using System;
using System.Xml.Linq;
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Imports;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;
using ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Common;
using ObroRio.EasyAccess.ImportExport.Common.Registers;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.TimeProfiles;

namespace ObroRio.EasyAccess.ImportExport.Common.GarveDex.ImportOperations
{
    internal class MediumTimeProfileOperation : BaseOperation
    {
        #region Constructors
        public MediumTimeProfileOperation(IOperationRegister register, IImportOperationServiceProvider serviceProvider)
            : base(register, serviceProvider)
        {
        } 
        #endregion

        #region Methods
        protected override void Executing(XElement element)
        {
            var deserializer = this.ResolveSerializer<IMediumFocusProTimeProfileXmlSerializer>();

            var timeProfilesCollectionElement = element.Element(deserializer.CollectionElementName);
            if (timeProfilesCollectionElement == null)
            {
                return;
            }

            // Called once before the loop, so every element is read with the same philosophy.
            deserializer.SetPhilosophy(ServiceProvider.LockingPlanInfo.Philosophy);
            var timeProfileElements = timeProfilesCollectionElement.Elements(deserializer.ElementName);
            foreach (var timeProfileElement in timeProfileElements)
            {
                try
                {
                    // Any exception while reading, saving or caching affects only this profile,
                    // which is then counted as failed.
                    var timeProfile = deserializer.ReadEntity(timeProfileElement);
                    var id = deserializer.GetImportId(timeProfileElement);
                    timeProfile.LockingplanId = this.LockingPlanId;

                    using (var unitOfWork = CreateUnitOfWork())
                    {
                        unitOfWork.SetEntityState(timeProfile, System.Data.Entity.EntityState.Added);
                        unitOfWork.SaveChanges();
                        //have to use tis entity as photosystem timefrofile is of  the same xml. for trip it not compatible
                        EntityCache.AddRecord(id, (MediumTimeProfile)timeProfile);
                        // Counted after both the save and the cache entry have succeeded; if
                        // either fails, the profile is counted as failed instead.
                        Counter++;
                    }
                }
                catch (Exception exception)
                {
                    Register.OnFailure(exception);
                    FailedCounter++;
                }
            }
        }
        #endregion

    }
}
