namespace ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Common
{
    /// <summary>
    /// An entity that an import step changed, by its key, with the properties that changed.
    /// </summary>
    public class ModifiedEntity
    {
        public ModifiedEntity(long entityId, ModifiedEntityChange[] changes)
        {
            EntityId = entityId;
            Changes = changes;
        }

        public long EntityId { get; private set; }

        public ModifiedEntityChange[] Changes { get; private set; }
    }
}
