using System.Collections.Generic;

using ObroRio.EasyAccess.Data.Model.Matrix;


namespace ObroRio.EasyAccess.Common.Services.SpeedyMatrix
{
    /// <summary>
    /// Supplies the reference lists and the export used to print the locking plan as a key matrix.
    /// </summary>
    public interface IMatrixManager
    {
        /// <summary>
        /// Gets all pagination levels.
        /// </summary>
        IEnumerable<PaginationLevel> GetAllPaginationLevels(bool refresh = false);

        /// <summary>
        /// Gets all paper formats.
        /// </summary>
        IEnumerable<PaperFormat> GetAllPaperFormats(bool refresh = false);

        /// <summary>
        /// Gets all entry point sectors
        /// </summary>
        IEnumerable<EntryPointSector> GetAllEntryPointSectors(int level, bool refresh = false);

        /// <summary>
        /// Exports the current locking plan to SpeedyMatrix
        /// </summary>
        /// <param name="options">The options for export</param>
        void ExportToSpeedyMatrix(SpeedyMatrixOptions options);

        /// <summary>
        /// Gets All Matrices
        /// </summary>
        IEnumerable<Data.Model.Matrix.Matrix> GetAllMatrices(int lockingPlanId);
    }
}
