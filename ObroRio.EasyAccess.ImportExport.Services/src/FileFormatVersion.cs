namespace ObroRio.EasyAccess.ImportExport.Services
{
    /// <summary>
    /// Version string used for import file formats.
    /// </summary>
    class FileFormatVersion
    {
        /// <summary>
        /// Due to the new business rule that requires to show warning if the person will not be unassigned from the clearance beause of the pending transaction a new column was added into the crucial table (Person).
        /// The importer function for such a file will not work correctly and the new structure will not be filled.
        /// Thus the new file format was introduced - 1.0 and the old format 0.0, all old files should be resaved in the Access SEA!
        /// </summary>
        public const string MaximumAllowedFileFormatVersion = "1.0";
    }
}
