using ObroRio.EasyAccess.Data.Model.Jobs.Helpers;
using System.Collections.Generic;

namespace ObroRio.EasyAccess.Data.WriteStore.Modifications.Media
{
    /// <summary>
    /// No two medium change types share a group id, so each call gives a new one.
    /// </summary>
    public class MediumChangeGroupIdCache : ChangeGroupIdCache
    {

        private static readonly List<ChangeType[]> MediumGroups;

        static MediumChangeGroupIdCache()
        {
            MediumGroups = new List<ChangeType[]>();
        }

        public MediumChangeGroupIdCache() : base( MediumGroups )
        {
        }
    }
}
