namespace ObroRio.EasyAccess.ImportExport.Common.GarveDex.ImportOperations
{
    /// <summary>
    /// A stored component paired with the id it had in the imported file.
    /// </summary>
    internal class ImportedComponent<TImportId, TComponent>
    {
        public ImportedComponent(TImportId importId, TComponent component)
        {
            ImportId = importId;
            Component = component;
        }

        public TImportId ImportId { get; private set; }

        public TComponent Component { get; private set; }
    }
}
