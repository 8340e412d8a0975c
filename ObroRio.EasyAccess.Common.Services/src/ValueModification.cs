/*
 * Records a change to a plain value of any type, as a path with its original and new values.
 */
namespace ObroRio.EasyAccess.Common.Services
{
    public class ValueModification : JobModification
    {
        public ValueModification(ModifiedEntityType modifiedEntityType, int modificationEntityId, 
            string path, object originalValue, object newValue)
            : base(modifiedEntityType, modificationEntityId, path, originalValue, newValue)
        {

        }

        public override string ToString()
        {
            // Appends ".SetValue<path,old,new>" to the base text; for example, Name changing from
            // A to B gives SetValue<Name,A,B>.
            return string.Join(".", new [] {
                base.ToString(),
                $"SetValue<{Path},{OriginalValue},{NewValue}>"});
        }
    }
}
