/*
 * Imports person status definitions from an XML element, inserting new statuses and updating ones
 * that already exist with the same name. All stored statuses are loaded once before the loop,
 * without tracking. Each status element is then read, matched by name against that snapshot and
 * saved in its own unit of work. The import id of each saved status is recorded in the entity
 * cache. A failing element is reported to the register and counted in FailedCounter, and the loop
 * moves on to the next element.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Imports;
using ObroRio.EasyAccess.Data.Model.People;
using ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Common;
using ObroRio.EasyAccess.ImportExport.Common.Registers;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.People;

namespace ObroRio.EasyAccess.ImportExport.Common.GarveDex.ImportOperations
{
    public class PersonStatusOperation : BaseOperation
    {
        public PersonStatusOperation(IOperationRegister register, IImportOperationServiceProvider serviceProvider) 
            : base(register, serviceProvider)
        {
        }

        protected override void Executing(System.Xml.Linq.XElement element)
        {
            IPersonStatusXmlSerializer serializer = ResolveSerializer<IPersonStatusXmlSerializer>();

            System.Xml.Linq.XElement definitionsElement = element.Element(serializer.DefinitionsElementName);
            // A missing definitions or collection section means nothing is imported, and neither
            // counter changes.
            if (definitionsElement == null) return;

            System.Xml.Linq.XElement definitionElement = definitionsElement.Element(serializer.CollectionElementName);
            if (definitionElement == null) return;

            List<PersonStatus> statuses;
            using (var uow = CreateUnitOfWork())
            {
                // This snapshot is not updated inside the loop, so a second element with the same
                // name as a status inserted earlier in this run is also saved as Added.
                statuses = uow.Context.Statuses.AsNoTracking().ToList();
            }

            foreach (var ps in definitionElement.Elements(serializer.ElementName))
            {
                try
                {
                    PersonStatus pStatus = serializer.ReadEntity(ps);
                    int importId = serializer.GetImportId(ps);

                    // The match is an ordinal string comparison on Name in memory, so "Active" and
                    // "active" count as different statuses.
                    PersonStatus exsiting = statuses.FirstOrDefault(s => s.Name == pStatus.Name);

                    System.Data.Entity.EntityState state = System.Data.Entity.EntityState.Added;
                    if (exsiting != null)
                    {
                        // Taking over the stored Id makes the Modified state update the existing
                        // row instead of inserting a new one.
                        pStatus.Id = exsiting.Id;
                        state = System.Data.Entity.EntityState.Modified;
                    }

                    // A separate unit of work per element means a failing save affects only that
                    // element.
                    using (var uow = CreateUnitOfWork())
                    {
                        uow.SetEntityState(pStatus, state);
                        uow.SaveChanges();
                    }
                    Counter++;

                    // Only reached when SaveChanges succeeded, so failed elements never get a
                    // cache entry.
                    EntityCache.AddRecord<PersonStatus>(importId, pStatus);
                }
                catch(Exception e)
                {
                    Register.OnFailure(e);
                    FailedCounter++;
                }
            }
        }
       
    }
}
