/*
 * Holds a single value change as a modified and original pair. Both values are untyped objects and
 * are set only at construction.
 */
using System;
namespace ObroRio.EasyAccess.Data.WriteStore.Modifications
{
    public class EntityModification : IEntityModification
    {
        public Object ModifiedValue { get; private set; }
        public Object OriginalValue { get; private set; }

        public EntityModification( Object modifiedValue, Object originalValue )
        {
            ModifiedValue = modifiedValue;
            OriginalValue = originalValue;
        }
    }
}
