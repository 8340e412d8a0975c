/*
 * Records one medium change as a modified value, an original value and a modification type. Unlike
 * the component variant, it does not derive from EntityModification and keeps its own value
 * properties.
 */
using System;
namespace ObroRio.EasyAccess.Data.WriteStore.Modifications.Media
{
    public class MediumModification : IMediumModification
    {
        public Object ModifiedValue { get; private set; }
        public Object OriginalValue { get; private set; }
        public MediumModificationType ModificationType { get; private set; }

        public MediumModification( 
            Object modifiedValue, 
            Object originalValue, 
            MediumModificationType modificationType )
        {
            ModifiedValue = modifiedValue;
            OriginalValue = originalValue;
            ModificationType = modificationType;
        }
    }
}
