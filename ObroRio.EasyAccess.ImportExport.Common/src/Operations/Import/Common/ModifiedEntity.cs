namespace ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Common
{
    /// <summary>
    /// An entity that an import step changed, by its key, with the properties that changed.
    /// </summary>
    public class ModifiedEntity
    {
        public ModifiedEntity(long id, ModifiedEntityChange[] changes)
        {
            Id = id;
            Changes = changes;
        }

        public long Id { get; private set; }

        public ModifiedEntityChange[] Changes { get; private set; }
    }
}
