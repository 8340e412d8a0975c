
/*
 * Records a change to a reference as a path plus the original and new values, held either as
 * nullable ids or as strings depending on the constructor used, with storage left to the
 * JobModification base.
 */
namespace ObroRio.EasyAccess.Common.Services
{
    public class ReferenceModification : JobModification
    {
        public ReferenceModification(ModifiedEntityType modifiedEntityType, int modificationEntityId, 
            string path, int? originalValue, int? newValue)
            : base(modifiedEntityType, modificationEntityId, path, originalValue, newValue)
        {

        }

        public ReferenceModification(ModifiedEntityType modifiedEntityType, int modificationEntityId,
            string path, string originalValue, string newValue)
            : base(modifiedEntityType, modificationEntityId, path, originalValue, newValue)
        {

        }

        public void AddReference(string referencePath, int id)
        {
            // Turns the change into one from no reference to the given id, replacing the values
            // set by the constructor.
            OriginalValue = null;
            NewValue = id;
        }

        public override string ToString()
        {
            // Appends ".SetRef<path,old,new>" to the base text; a null value prints as empty, e.g.
            // SetRef<p,,7>.
            return string.Join(".", new [] {
                base.ToString(),
                $"SetRef<{Path},{OriginalValue},{NewValue}>"});
        }
    }
}
