/*
 * Imports matrix entries for the current locking plan and turns the designation and position
 * references in the file into database ids. Two lookup tables from SeaId to Id are read once, and
 * each element is resolved against them. All resolved matrices are then written together by one
 * bulk insert.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Xml.Linq;
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Imports;
using ObroRio.EasyAccess.Data.Model.Matrix;
using ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Common;
using ObroRio.EasyAccess.ImportExport.Common.Registers;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.Matrix;

namespace ObroRio.EasyAccess.ImportExport.Common.GarveDex.ImportOperations
{
    public class MatrixOperation : BaseOperation
    {
        #region Constructors
        public MatrixOperation(IOperationRegister register, IImportOperationServiceProvider serviceProvider)
            : base(register, serviceProvider)
        {
        } 
        #endregion

        #region Methods
        protected override void Executing(XElement element)
        {
            var deserializer = ServiceProvider.SerializerFactory.Resolve<IMatrixXmlSerializer>();
            var matrixElements = element.Elements(deserializer.ElementName);

            Dictionary<int?, int> desigantionLookupTable;
            Dictionary<int, int> positionLookupTable;
            using (var unitOfWork = ServiceProvider.UnitOfWorkFactory.CreateImportUnitOfWork())
            {
                // Only designations of this plan that have a SeaId are keyed. SeaId must be unique
                // within the plan, or ToDictionary throws and no matrix is read.
                desigantionLookupTable = unitOfWork.Context.Designations.AsNoTracking().Where(d => d.LockingplanId == this.LockingPlanId && d.SeaId != null).ToDictionary(d => d.SeaId,d=>d.Id);
                positionLookupTable = unitOfWork.Context.ConceptPositions.AsNoTracking().Where(d => d.LockingplanId == this.LockingPlanId).ToDictionary(d => d.SeaId, d => d.Id);
            }

            var matrices = new List<Matrix>();
            foreach (var matrixElement in matrixElements)
            {
                try
                {
                    var matrix = deserializer.ReadEntity(matrixElement);
                    matrix.LockingplanId = this.LockingPlanId;
                    var importDesignationId = deserializer.GetDesignationSeaId(matrixElement);
                    var importPositionId = deserializer.GetPositionSeaId(matrixElement);
                    // Single throws when the file's id has no entry, which lands in the catch
                    // below; such an element is counted as failed without a register entry.
                    matrix.DesignationId = desigantionLookupTable.Single(dm => dm.Key == importDesignationId).Value;
                    matrix.PositionId = positionLookupTable.Single(pm => pm.Key == importPositionId).Value;
                    matrices.Add(matrix);
                }
                catch (Exception)
                {
                    this.FailedCounter++;
                }
            }

            // The insert is all or nothing. For 10 elements with 2 unresolved, success adds 8 to
            // Counter, while a failure here adds those 8 to FailedCounter on top of the earlier 2.
            using (var unitOfWork = ServiceProvider.UnitOfWorkFactory.CreateImportUnitOfWork())
            {
                try
                {
                    unitOfWork.BulkInsert(matrices);
                    unitOfWork.SaveChanges();
                    Counter += matrices.Count;
                }
                catch (Exception exception)
                {
                    Register.OnFailure(exception);
                    FailedCounter += matrices.Count;
                }
            }
        } 
        #endregion
    }
}
