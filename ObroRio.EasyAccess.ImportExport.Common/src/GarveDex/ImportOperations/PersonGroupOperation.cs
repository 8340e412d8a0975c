/*
 * Imports person groups from the definitions section, updating a stored group that has the same
 * name or adding a new one. Stored groups are read once without tracking. Each group is then saved
 * in its own unit of work and cached under its import id.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Xml.Linq;
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Imports;
using ObroRio.EasyAccess.Data.Model.People;
using ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Common;
using ObroRio.EasyAccess.ImportExport.Common.Registers;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.People;

namespace ObroRio.EasyAccess.ImportExport.Common.GarveDex.ImportOperations
{
    public class PersonGroupOperation : BaseOperation
    {
        #region Constructors
        public PersonGroupOperation(IOperationRegister register, IImportOperationServiceProvider serviceProvider)
            : base(register, serviceProvider)
        { }
        #endregion
        #region Methods
        protected override void Executing(XElement element)
        {
            var deserializer = this.ResolveSerializer<IPersonGroupXmlSerializer>();
            var definitionElement = element.Element(deserializer.DefinitionsElementName);
            if (definitionElement == null)
            {
                // If either level, definitions or collection, is missing, the operation ends
                // without counting anything.
                return;
            }

            var personGroupsElement = definitionElement.Element(deserializer.CollectionElementName);
            if (personGroupsElement == null)
            {
                return;
            }

            List<PersonGroup> existingGroups;
            using (var unitOfWork = CreateUnitOfWork())
            {
                existingGroups = unitOfWork.Context.Groups.AsNoTracking().ToList();
            }

            foreach (var personGroupElement in personGroupsElement.Elements(deserializer.ElementName))
            {
                try
                {
                    var personGroup = deserializer.ReadEntity(personGroupElement);
                    var id = deserializer.GetImportId(personGroupElement);
                    // Names are compared with ==, so case matters: "Staff" in the file does not
                    // match a stored "staff" and is added as a new group.
                    var pg = existingGroups.FirstOrDefault(g => g.Name == personGroup.Name);
                    var state = System.Data.Entity.EntityState.Added;
                    if (pg != null)
                    {
                        personGroup.Id = pg.Id;
                        // Carrying over Id and Timestamp turns the save into an update of the
                        // stored row.
                        personGroup.Timestamp = pg.Timestamp;
                        state = System.Data.Entity.EntityState.Modified;
                    }

                    using (var unitOfWork = CreateUnitOfWork())
                    {
                        unitOfWork.SetEntityState(personGroup, state);
                        unitOfWork.SaveChanges();
                    }

                    // Counting and caching happen only after a successful save; a failed save
                    // skips both and counts the group as failed.
                    Counter++;
                    EntityCache.AddRecord(id, personGroup);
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
