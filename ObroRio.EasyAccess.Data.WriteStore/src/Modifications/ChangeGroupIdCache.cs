/*
 * Hands out change group ids. Types listed in the same registered group share one id for the life
 * of the cache instance, while a type in no group gets a new id on every call.
 */
using ObroRio.EasyAccess.Data.Model.Jobs.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
namespace ObroRio.EasyAccess.Data.WriteStore.Modifications
{
    public abstract class ChangeGroupIdCache : IChangeGroupIdCache
    {
        readonly List<ChangeType[]> registeredGroups = new List<ChangeType[]>();

        /// <summary>
        /// Arrays are keyed by reference, so only the exact array from registeredGroups finds its
        /// id.
        /// </summary>
        readonly Dictionary<ChangeType[], Guid> groupIds = new Dictionary<ChangeType[], Guid>();

        protected ChangeGroupIdCache( IEnumerable<ChangeType[]> groups )
        {
            registeredGroups.AddRange( groups );
        }

        public Guid GenerateChangeGroupId( ChangeType changeType )
        {
            var myGroup = registeredGroups.FirstOrDefault( g => g.Contains( changeType ) );

            if( myGroup == null ) // No group, so create a new ID.
                return Guid.NewGuid();

            if( !groupIds.ContainsKey( myGroup ) )
            {
                groupIds[myGroup] = Guid.NewGuid(); // Create a new Group ID.
            }

            return groupIds[myGroup];
        }
    }
}
