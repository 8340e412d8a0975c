/*
 * Records one electronic component change as a new value and an old value, held by the shared
 * base, plus a type saying which kind of component modification it is.
 */
using System;
namespace ObroRio.EasyAccess.Data.WriteStore.Modifications.Components
{
    public class ElectronicComponentModification : EntityModification, IElectronicComponentModification
    {
        public ElectronicComponentModificationType ModificationType { get; private set; }

        public ElectronicComponentModification( Object modifiedValue, Object originalValue,
            ElectronicComponentModificationType modificationType )
            : base( modifiedValue, originalValue )
        {
            ModificationType = modificationType;
        }
    }
}
