/*
 * Groups the changes made to one entity with that entity's id and a timestamp held as a
 * BigInteger.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
namespace ObroRio.EasyAccess.Data.WriteStore.Modifications
{
    public class EntityModificationsPackage : IEntityModificationsPackage
    {
        public Int32 EntityId { get; private set; }
        public BigInteger Timestamp { get; private set; }
        public IEnumerable<IEntityModification> Changes { get; private set; }

        public EntityModificationsPackage( Int32 entityId, BigInteger timeStamp, IEnumerable<IEntityModification> changes )
        {
            EntityId = entityId;
            Timestamp = timeStamp;
            // The changes are copied into a new list, so later edits to the caller's collection do
            // not alter the package. A null argument throws here.
            Changes = new List<IEntityModification>( changes );
        }
    }
}
