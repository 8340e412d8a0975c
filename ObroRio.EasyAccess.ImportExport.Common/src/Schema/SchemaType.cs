namespace ObroRio.EasyAccess.ImportExport.Common.Schema
{
    /// <summary>
    /// All schemas registered in <see cref="IExportSchemaLocator"/>.
    /// </summary>
    public enum SchemaType
    {
        /// <summary>
        /// Schema for locking plan files.
        /// </summary>
        LockingPlan,
        People,
        SystemData
    }
}
